/*
 * Forwards text written to a TextWriter to System.Diagnostics.Trace listeners. Defining TRACE
 * keeps these conditional Trace calls compiled in.
 */
#define TRACE
using System.Diagnostics;
using System.IO;

internal sealed class TraceWriters
{
    private sealed class TraceTextWriter : TextWriter
    {
        /// <summary>
        /// Closing this writer closes Trace's shared listeners, not just this wrapper.
        /// </summary>
        public override void Close() => Trace.Close();
        public override void Flush() => Trace.Flush();
        public override void Write(object value) => Trace.Write(value);
        public override void Write(string value) => Trace.Write(value);
        /// <summary>
        /// Formats with the writer's FormatProvider first, because Trace.Write has no format
        /// overload.
        /// </summary>
        public override void Write(string format, params object[] arg) => Trace.Write(string.Format(FormatProvider, format, arg));
        public override void WriteLine(object value) => Trace.WriteLine(value);
        public override void WriteLine(string value) => Trace.WriteLine(value);
        public override void WriteLine(string format, params object[] arg) => Trace.WriteLine(string.Format(FormatProvider, format, arg));
    }
}
