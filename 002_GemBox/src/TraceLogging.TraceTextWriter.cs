/*
 * Adapts a TextWriter onto System.Diagnostics.Trace, so code that writes to a TextWriter sends its
 * text to the trace listeners instead. Defining TRACE keeps the Trace calls in this file compiled,
 * because those calls are conditional on that symbol.
 */
#define TRACE

using System.IO;
using System.Text;

internal sealed class TraceLogging {
    private sealed class TraceTextWriter : TextWriter {
        public override Encoding Encoding {
            get { return Encoding.UTF8; }
        }

        /// <summary>
        /// Closing goes through the static Trace class, so it closes the listeners shared by all
        /// trace output, not just this writer.
        /// </summary>
        public override void Close() {
            System.Diagnostics.Trace.Close();
        }

        public override void Flush() {
            System.Diagnostics.Trace.Flush();
        }

        public override void Write(object value)
        {
            System.Diagnostics.Trace.Write(value);
        }

        public override void Write(string value)
        {
            System.Diagnostics.Trace.Write(value);
        }

        public override void Write(string format, params object[] args)
        {
            // Formatting happens here with this writer's FormatProvider, and Trace receives only
            // the finished string.
            System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));
        }

        public override void WriteLine(object value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, args));
        }
    }
}
