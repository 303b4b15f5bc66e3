/*
 * Keeps each logged message as one line in memory and returns the accumulated text from GetLogs.
 */
using System.Text;

namespace Assets.Scripts.Logger
{
	public class BufferLogger : ILogger
	{
		private StringBuilder _bufferedLogs = new StringBuilder();

		public void Log(string message)
		{ 
			_bufferedLogs.AppendLine(message);
		}

		public void LogError(string message)
		{
			// Errors get no marker of their own.
			Log(message);
		}

		public string GetLogs()
		{
			return _bufferedLogs.ToString();
		}
	}
}
