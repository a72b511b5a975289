/*
 * Routes text written through a TextWriter to System.Diagnostics.Trace, so it reaches whichever
 * trace listeners are registered. Defining TRACE keeps the Trace calls in this file compiled
 * regardless of build settings.
 */
#define TRACE

using System.IO;
using System.Diagnostics;

internal sealed class TraceLog
{
    private sealed class TraceWriter : TextWriter
    {
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;

        public override void Close()
        {
            // Closes the shared Trace listeners, which affects all trace output, not just this
            // writer.
            Trace.Close();
        }

        public override void Flush()
        {
            Trace.Flush();
        }

        public override void Write(object s) {
            Trace.Write(s);
        }

        public override void Write(string s) {
            Trace.Write(s);
        }

        public override void Write(string s, params object[] args)
        {
            // Formats here with FormatProvider because Trace.Write takes no format arguments.
            Trace.Write(string.Format(FormatProvider, s, args));
        }

        public override void WriteLine(object s)
        {
            Trace.WriteLine(s);
        }

        public override void WriteLine(string s)
        {
            Trace.WriteLine(s);
        }

        public override void WriteLine(string s, params object[] args)
        {
            Trace.WriteLine(string.Format(FormatProvider, s, args));
        }
    }
}
