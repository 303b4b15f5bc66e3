/*
 * Collects non-empty log lines in a static list that lasts for the whole run. Callers can read
 * them back as one string, with each entry followed by a newline, or as an array copy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

 
public static class ConsoleLog {

    private static List<string> log = new List<string>();

    public static void Log(string logString)
    {
        // Null and empty strings are dropped, so they add no blank lines.
        if (string.IsNullOrEmpty(logString))
        {
            return;
        }

        log.Add(logString);
    }

    public static string GetLogString()
    {
        var logString = string.Empty;
        foreach (var line in log)
        {
            // The string is rebuilt on every call, so the cost grows with the log's length.
            logString = logString + line + "\n";
        }
        return logString;
    }

    public static string[] GetLog()
    {
        return log.ToArray();
    }
}
