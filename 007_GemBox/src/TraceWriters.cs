/*
 * Adapts TextWriter output to System.Diagnostics.Trace, so code that expects a writer reaches the
 * configured trace listeners. TRACE is defined at the top because Trace methods are conditional on
 * that symbol, and calls to them would otherwise be dropped.
 */
#define TRACE

using System.Diagnostics;
using System;

internal sealed class TraceWriters
{
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        /// <summary>
        /// Closes all trace listeners, not only this writer.
        /// </summary>
        public override void Close()
        {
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

        /// <summary>
        /// Formats with this writer's FormatProvider first, then hands Trace the finished string.
        /// </summary>
        public override void Write(string format, params object[] args)
        {
            Trace.Write(String.Format(FormatProvider, format, args));
        }

        public override void WriteLine(object value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] args)
        {
            Trace.WriteLine(String.Format(FormatProvider, format, args));
        }
    }
}
