/*
 * Redirects TextWriter output to System.Diagnostics.Trace, so code that expects a writer can send
 * text to the trace listeners. Defining TRACE keeps the Trace calls below compiled in, because
 * those methods are conditional on that symbol.
 */
#define TRACE

using System.IO;

internal sealed class TraceWriterHost
{
    private sealed class TraceTextWriter : TextWriter
    {
        public override void Close()
        {
            // Closes every trace listener in the process, not just this writer.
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

        public override void Write(string value, params object[] values)
        {
            // Formats with this writer's FormatProvider before tracing.
            System.Diagnostics.Trace.Write(string.Format(FormatProvider, value, values));
        }

        public override void Write(string value)
        {
            System.Diagnostics.Trace.Write(value);
        }

        public override void WriteLine(object value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string value, params object[] values)
        {
            // Same formatting as Write, but Trace appends a line terminator.
            System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, value, values));
        }

        public override void WriteLine(string value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }
    }
}
