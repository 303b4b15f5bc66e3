/*
 * Lets any MonoBehaviour call Log and LogError as its own methods; both forward to Logr and ignore
 * the script instance.
 */
using UnityEngine;

public static class LoggerExtention
{
	public static void Log(this MonoBehaviour script, string format, params object[] arguments)
	{
		Logr.Log(format, arguments);
	}

	public static void LogError(this MonoBehaviour script, string format, params object[] arguments)
	{
		Logr.LogError(format, arguments);
	}
}
