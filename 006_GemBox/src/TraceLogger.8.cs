/*
 * Sends a message to System.Diagnostics.Trace when its level passes the threshold, optionally with
 * a time prefix; TRACE keeps those calls compiled.
 */
#define TRACE

internal static partial class TraceLogger {
    private static void Write(string message, TraceLogger.LogLevel messageLevel) {
        if (level >= messageLevel && showTimestamp) {
            try {
                // Braces inside message can make string.Format throw.
                System.Diagnostics.Trace.WriteLine(string.Format(zl.htx(1052468406) + message, System.DateTime.Now));
            } catch (System.Exception) {
                // Falls back to writing without the formatted time.
                System.Diagnostics.Trace.WriteLine(zl.htx(1052468385) + message);
            }
        } else if (level >= messageLevel) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
