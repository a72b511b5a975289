/*
 * Sends log messages and TextWriter output to System.Diagnostics.Trace listeners, with TRACE
 * defined so the conditional Trace calls compile. Log filters by level and optionally adds a
 * timestamp.
 */
#define TRACE

internal static partial class TraceLogger {
    private static void Log(string message, TraceLogger.TraceLevel level) {
        // A message is written when the configured level is at or above its own, e.g. current 3
        // and message 2 writes.
        if ((int)currentLevel >= (int)level && includeTimestamp) {
            try {
                // The message is appended to the format string itself, so braces inside it can
                // make Format throw.
                System.Diagnostics.Trace.WriteLine(string.Format(StringLookup.GetString(1997724495) + message, (object)System.DateTime.Now));
            } catch (System.Exception) {
                // On a formatting failure the message is still written, without the timestamp.
                System.Diagnostics.Trace.WriteLine(StringLookup.GetString(1997724532) + message);
            }
        } else if ((int)currentLevel >= (int)level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
internal sealed class TraceHost {
    private sealed class TraceTextWriter : System.IO.TextWriter {
        public override void Close() {
            System.Diagnostics.Trace.Close();
        }
        public override void Flush() {
            System.Diagnostics.Trace.Flush();
        }
        public override void Write(object value) {
            System.Diagnostics.Trace.Write(value);
        }
        public override void Write(string value) {
            System.Diagnostics.Trace.Write(value);
        }
        public override void Write(string format, params object[] args) {
            // Formatted with the writer's FormatProvider first, since Trace.Write has no format
            // overload.
            System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));
        }
        public override void WriteLine(object value) {
            System.Diagnostics.Trace.WriteLine(value);
        }
        public override void WriteLine(string value) {
            System.Diagnostics.Trace.WriteLine(value);
        }
        public override void WriteLine(string format, params object[] args) {
            System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, args));
        }
    }
}
