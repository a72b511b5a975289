/*
 * Forwards everything written to a TextWriter to the shared System.Diagnostics.Trace listeners;
 * the TRACE symbol keeps the Trace calls, which are otherwise compiled out.
 */
#define TRACE

using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class TraceWriterHost
{
    private sealed class TraceTextWriter : TextWriter
    {
        public override Encoding Encoding => Encoding.Default;

        /// <summary>
        /// Closing this writer closes the process-wide Trace listeners, so other Trace users lose
        /// them too.
        /// </summary>
        public override void Close()
        {
            Trace.Close();
        }
        public override void Flush()
        {
            Trace.Flush();
        }
        public override void Write(object b)
        {
            Trace.Write(b);
        }
        public override void Write(string b)
        {
            Trace.Write(b);
        }
        public override void Write(string b, params object[] c)
        {
            // The text is formatted here with the writer's FormatProvider because Trace.Write
            // takes no format arguments.
            Trace.Write(string.Format(FormatProvider, b, c));
        }
        public override void WriteLine(object b)
        {
            Trace.WriteLine(b);
        }
        public override void WriteLine(string b)
        {
            Trace.WriteLine(b);
        }
        public override void WriteLine(string b, params object[] c)
        {
            Trace.WriteLine(string.Format(FormatProvider, b, c));
        }
    }
}
