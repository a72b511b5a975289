/*
 * Sends a message to System.Diagnostics.Trace when threshold is at or above its level, optionally
 * time-stamped; defining TRACE keeps the conditional Trace calls compiled.
 */
#define TRACE

internal static partial class TraceWriter {
    private static void Write(string message, TraceWriter.LogLevel level) {
        if (threshold >= level && includeTimestamp) {
            try {
                System.Diagnostics.Trace.WriteLine(string.Format(MessageTable.Get(-932106162) + message, System.DateTime.Now));
            } catch (System.Exception) {
                // If formatting throws, for example because message contains braces, the message
                // is written after a different table prefix without the time.
                System.Diagnostics.Trace.WriteLine(MessageTable.Get(-932106151) + message);
            }
        } else if (threshold >= level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
