/*
 * Writes a message to System.Diagnostics.Trace when its level number is at most MinimumLevel,
 * optionally stamped with the current time; defining TRACE keeps the Trace calls compiled.
 */
#define TRACE

internal static partial class Logger {
    private static void Write(string message, Logger.LogLevel level) {
        if ((int)MinimumLevel >= (int)level && IncludeTimestamp) {
            try {
                System.Diagnostics.Trace.WriteLine(string.Format(MessageText.Get(2099689571) + message, (object)System.DateTime.Now));
            } catch (System.Exception) {
                // If formatting the timestamp throws, the message still goes out, behind the other
                // prefix.
                System.Diagnostics.Trace.WriteLine(MessageText.Get(2099689590) + message);
            }
        } else if ((int)MinimumLevel >= (int)level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
