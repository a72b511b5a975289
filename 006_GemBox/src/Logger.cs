/*
 * Writes a log message to the trace listeners when the configured level admits it, optionally with
 * a timestamp prefix; defining TRACE keeps the Trace calls compiled in.
 */
#define TRACE

internal static partial class Logger {
    private static void Write(string message, Logger.LogLevel level) {
        if (currentLevel >= level && includeTimestamp) {
            try {
                System.Diagnostics.Trace.WriteLine(string.Format(MessageTable.GetString(-884125971) + message, System.DateTime.Now));
            } catch (System.Exception) {
                System.Diagnostics.Trace.WriteLine(MessageTable.GetString(-884125966) + message);
            }
        } else if (currentLevel >= level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
