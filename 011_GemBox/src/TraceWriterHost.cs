/*
 * Provides a TextWriter that forwards each write, flush and close to System.Diagnostics.Trace, so
 * output reaches the configured trace listeners. TRACE is defined here so those Trace calls are
 * compiled in. The formatting overloads first format with the writer's FormatProvider and then
 * pass the finished string on.
 */
#define TRACE

using System.Diagnostics;
using System.IO;

internal sealed class TraceWriterHost
{
    private sealed class TraceTextWriter : TextWriter
    {
        public override void Close()
        {
            // Closing this writer flushes and closes the trace listeners themselves.
            Trace.Close();
        }

        public override void Flush()
        {
            Trace.Flush();
        }

        public override void Write(object value)
        {
            Trace.Write(value);
        }

        public override void Write(string value)
        {
            Trace.Write(value);
        }

        public override void Write(string format, params object[] arg)
        {
            Trace.Write(string.Format(FormatProvider, format, arg));
        }

        public override void WriteLine(object value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] arg)
        {
            Trace.WriteLine(string.Format(FormatProvider, format, arg));
        }
    }
}
