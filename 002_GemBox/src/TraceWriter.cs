/*
 * Sends TextWriter output to System.Diagnostics.Trace, so text written through the nested writer
 * reaches the trace listeners. TRACE is defined here so the conditional Trace calls stay compiled
 * in. Formatted overloads build the string with the writer's FormatProvider before passing it on.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.IO;

internal sealed class TraceWriter
{
    sealed class TraceTextWriter : TextWriter
    {
        public override void Close()
        {
#pragma warning disable IDE0079
#pragma warning disable CA1816
            // This closes Trace as a whole, which flushes and closes its listeners, not only this
            // writer.
            System.Diagnostics.Trace.Close();
#pragma warning restore IDE0079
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

        public override void Write(string format, params object[] arg)
        {
            System.Diagnostics.Trace.Write(
                String.Format(FormatProvider, format, arg));
        }

        public override void WriteLine(object value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] arg)
        {
            System.Diagnostics.Trace.WriteLine(
                String.Format(FormatProvider, format, arg));
        }
    }
}
