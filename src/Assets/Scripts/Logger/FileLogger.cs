/*
 * Writes log messages to a text file, one appended line per message, and reads the whole file back
 * on request.
 */
using System.IO;

namespace Assets.Scripts.Logger
{
    public class FileLogger : ILogger
    {
        private string _logFilePath;

        public FileLogger(string logFilePath)
        {
            _logFilePath = logFilePath;
        }

        public void Log(string message)
        {
            // The file is opened in append mode and closed after each line, so every message is in
            // the file before Log returns.
            using (var streamWriter = new StreamWriter(_logFilePath, true))
            {
                streamWriter.WriteLine(message);
            }
        }

        public void LogError(string message)
        {
            Log(message);
        }

        public string GetLogs()
        {
            return File.ReadAllText(_logFilePath);
        }
    }
}
