/*
 * Declares a logging contract (log, log error, read back accumulated logs) and an enum naming
 * console, file or buffer targets.
 */
namespace Assets.Scripts.Logger {
    public interface ILogger {
        void Log(string message);
        void LogError(string message);
        string GetLogs();
    }

    public enum LoggerType : byte {
        Console,
        File,
        Buffer
    }
}
