/*
 * Offers static logging entry points shaped like UnityEngine.Debug's: plain, format, assertion,
 * warning, error and exception variants, each with and without a context object. Every body is
 * empty, so any call, including LogException, discards its arguments and writes nothing. Format
 * strings and args arrays are never evaluated here, so a malformed format raises no error through
 * these methods.
 */
using UnityEngine;

public class DebugManager {

	public static void Log (object message, Object context) {}

	public static void Log (object message) {}

	public static void LogAssertion (object message, Object context) {}

	public static void LogAssertion (object message) {}

	public static void LogAssertionFormat (Object context, string format, params object[] args) {}

	public static void LogAssertionFormat (string format, params object[] args) {}

	public static void LogError (object message, Object context) {}

	public static void LogError (object message) {}

	public static void LogErrorFormat (Object context, string format, params object[] args) {}

	public static void LogErrorFormat (string format, params object[] args) {}

	public static void LogException (System.Exception exception, Object context) {}

	public static void LogException (System.Exception exception) {}

	public static void LogFormat (Object context, string format, params object[] args) {}

	public static void LogFormat (string format, params object[] args) {}

	public static void LogWarning (object message, Object context) {}

	public static void LogWarning (object message) {}

	public static void LogWarningFormat (Object context, string format, params object[] args) {}

	public static void LogWarningFormat (string format, params object[] args) {}

}
