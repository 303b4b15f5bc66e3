/*
 * Static logging entry point that formats messages and hands them to a replaceable ILogger, which
 * starts out as a console logger.
 */
using Assets.Scripts.Logger;

public static class Logr
{
    private static ILogger _logger = new ConsoleLogger();
    /// <summary>
    /// Read only when SetLogger selects File, so later changes do not affect an existing
    /// FileLogger.
    /// </summary>
    public static string LogFilePath = "Assets\\Logs\\log.txt";

    public static void SetLogger(LoggerType loggerType)
    {
        // A LoggerType not listed here leaves the current logger in place.
        switch (loggerType)
        {
            case LoggerType.Console:
                _logger = new ConsoleLogger();
                break;
            case LoggerType.File:
                _logger = new FileLogger(LogFilePath);
                break;
            case LoggerType.Buffer:
                _logger = new BufferLogger();
                break;
        }
    }

    public static void Log(string format, params object[] arguments)
    {
        // A null or empty argument array skips string.Format, so braces in the format are passed
        // through unformatted.
        string message = arguments != null && arguments.Length > 0 ? string.Format(format, arguments) : format;
        _logger.Log(message);
    }

    public static void LogError(string format, params object[] arguments)
    {
        // Uses the same formatting rule as Log.
        string message = arguments != null && arguments.Length > 0 ? string.Format(format, arguments) : format;
        _logger.LogError(message);
    }
}
