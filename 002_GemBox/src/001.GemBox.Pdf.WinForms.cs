/*
 * Sends TextWriter output to System.Diagnostics.Trace by forwarding each write, flush and close;
 * defining TRACE keeps those Trace calls, which depend on that symbol, compiled in.
 */
#define TRACE

using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class TraceWriter
{
    sealed class TraceTextWriter : TextWriter
    {
        /// <summary>
        /// Closing this writer closes Trace itself, which flushes and closes its listeners.
        /// </summary>
        public override void Close() { System.Diagnostics.Trace.Close(); }
        public override void Flush() { System.Diagnostics.Trace.Flush(); }
        public override void Write(object b) { System.Diagnostics.Trace.Write(b); }
        public override void Write(string b) { System.Diagnostics.Trace.Write(b); }
        /// <summary>
        /// The arguments are formatted here with this writer's FormatProvider, and only the
        /// finished string goes to Trace.
        /// </summary>
        public override void Write(string b, params object[] c) { System.Diagnostics.Trace.Write(string.Format(FormatProvider, b, c)); }
        public override void WriteLine(object b) { System.Diagnostics.Trace.WriteLine(b); }
        public override void WriteLine(string b) { System.Diagnostics.Trace.WriteLine(b); }
        public override void WriteLine(string b, params object[] c) { System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, b, c)); }
    }
}
