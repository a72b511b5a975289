/*
 * Routes TextWriter output to System.Diagnostics.Trace, so any code given this writer reaches the
 * trace listeners. Trace calls compile only when TRACE is defined, which this directive ensures.
 */
#define TRACE

internal sealed class TraceWriters {
    private sealed class TraceTextWriter : System.IO.TextWriter {
        public override System.Text.Encoding Encoding {
            get { return System.Text.Encoding.Unicode; }
        }

        /// <summary>
        /// Closes the shared Trace listeners for the whole process, not just this writer.
        /// </summary>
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

        /// <summary>
        /// Formats with the writer's FormatProvider first, because Trace.Write accepts only
        /// finished text or objects.
        /// </summary>
        public override void Write(string format, params object[] arg) {
            System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, arg));
        }

        public override void WriteLine(object value) {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string value) {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] arg) {
            System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, arg));
        }
    }
}
