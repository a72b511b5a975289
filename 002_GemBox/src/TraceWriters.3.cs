/*
 * Adapts a TextWriter onto System.Diagnostics.Trace, so code that writes to a TextWriter sends its
 * output to the trace listeners instead. Defining TRACE here keeps the Trace calls compiled in,
 * whatever the build settings.
 */
#define TRACE

using System;

internal sealed class TraceWriters
{
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
        public override void Close()
        {
            // Trace.Close flushes and closes every registered trace listener, not just this
            // writer.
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
            // Formatting is done here because Trace.Write takes no format string, and the writer's
            // FormatProvider sets the culture for it.
            System.Diagnostics.Trace.Write(String.Format(FormatProvider, format, args));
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
            System.Diagnostics.Trace.WriteLine(String.Format(FormatProvider, format, args));
        }
    }
}
