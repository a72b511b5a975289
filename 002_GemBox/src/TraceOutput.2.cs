/*
 * Redirects TextWriter output to System.Diagnostics.Trace, so text written through the nested
 * writer reaches the registered trace listeners. TRACE is defined here because the Trace methods
 * are conditional on that symbol and would otherwise be dropped.
 */
#define TRACE

using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class TraceOutput {
    private sealed class TraceTextWriter : TextWriter {
        public override Encoding Encoding => Encoding.Default;
        public override void Close() => Trace.Close();
        public override void Flush() => Trace.Flush();
        public override void Write(object value) => Trace.Write(value);
        public override void Write(string value) => Trace.Write(value);
        /// <summary>
        /// The format string is expanded here, with the writer's FormatProvider, so Trace receives
        /// one finished string.
        /// </summary>
        public override void Write(string format, params object[] args) => Trace.Write(string.Format(FormatProvider, format, args));
        public override void WriteLine(object value) => Trace.WriteLine(value);
        public override void WriteLine(string value) => Trace.WriteLine(value);
        public override void WriteLine(string format, params object[] args) => Trace.WriteLine(string.Format(FormatProvider, format, args));
    }
}
