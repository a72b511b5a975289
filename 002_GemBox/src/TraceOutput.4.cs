/*
 * Adapts System.Diagnostics.Trace to the TextWriter interface so that text written to this writer
 * reaches the trace listeners; defining TRACE here keeps those conditional Trace calls compiled
 * in.
 */
#define TRACE

using System.Text;

internal sealed class TraceOutput {

    private sealed class TraceTextWriter : System.IO.TextWriter {
        /// <summary>
        /// The writer encodes nothing itself, so this value is only reported to callers.
        /// </summary>
        public override Encoding Encoding => Encoding.UTF8;

        public override void Close() {
            // Trace.Close closes the shared trace listeners, not just this writer, so other Trace
            // users are affected.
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
            // The text is formatted here with the writer's FormatProvider because Trace.Write has
            // no format-and-arguments overload.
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
