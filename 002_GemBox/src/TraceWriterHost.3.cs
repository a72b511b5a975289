/*
 * Sends TextWriter output to System.Diagnostics.Trace, so any code that takes a TextWriter can
 * write to the trace listeners. TRACE is defined here because Trace methods are conditional on it,
 * and without it these forwarding calls would compile away. Each override passes its value
 * straight through.
 */
#define TRACE

using System.IO;
using System.Text;

sealed class TraceWriterHost
{
    sealed class TraceTextWriter : TextWriter
    {
        public override Encoding Encoding
        {
            // Only strings reach Trace, so this value is reported to callers and does no encoding
            // itself.
            get { return Encoding.UTF8; }
        }

        public override void Close()
        {
            // This closes the shared Trace listeners, not just this writer.
            System.Diagnostics.Trace.Close();
        }

        public override void Flush()
        {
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
            // Formatting happens here with the writer's FormatProvider, so Trace gets the finished
            // text; for example, "{0}%" with 5 becomes "5%".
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
