/*
 * Forwards messages and errors to the Unity console at matching severity, keeping no copy.
 */
namespace Assets.Scripts.Logger
{
    public class ConsoleLogger : ILogger
    {
        public void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public void LogError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public string GetLogs()
        {
            // Nothing is stored, so this is always empty.
            return string.Empty;
        }
    }
}
