/*
 * Adapts TextWriter to System.Diagnostics.Trace so that code needing a TextWriter sends its output
 * to the registered trace listeners. The TRACE define is needed because Trace methods are
 * conditional on that symbol; without it, every Trace call here would be compiled away.
 */
#define TRACE
using System.Diagnostics;
using System.IO;
using System.Security;

internal sealed class TraceWriters
{
    sealed class TraceWriter : System.IO.TextWriter
    {
        public override void Close()
        {
            // Closes the shared Trace listeners, so every other Trace user is affected, not only
            // this writer.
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
            // Formatting happens here with the writer's FormatProvider, so culture follows this
            // writer.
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
