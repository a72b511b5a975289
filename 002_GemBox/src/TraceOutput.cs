/*
 * Sends TextWriter output to System.Diagnostics.Trace. Defining TRACE here keeps the Trace calls
 * below, which are conditional on that symbol, from being dropped at compile time.
 */
#define TRACE

using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class TraceOutput
{
    private sealed class TraceTextWriter : TextWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
        public override void Close() => Trace.Close();
        public override void Flush() => Trace.Flush();
        public override void Write(object? o) => Trace.Write(o);
        public override void Write(string? message) => Trace.Write(message);
        /// <summary>
        /// Trace has no format overload, so the text is formatted here first, using this writer's
        /// FormatProvider.
        /// </summary>
        public override void Write(string? format, params object?[] args) => Trace.Write(string.Format(FormatProvider, format, args));
        public override void WriteLine(object? o) => Trace.WriteLine(o);
        public override void WriteLine(string? message) => Trace.WriteLine(message);
        public override void WriteLine(string? format, params object?[] args) => Trace.WriteLine(string.Format(FormatProvider, format, args));
    }
}
