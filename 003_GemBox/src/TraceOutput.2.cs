/*
 * Adapts the TextWriter API to System.Diagnostics.Trace, so text written through this writer
 * reaches the registered trace listeners; defining TRACE keeps those Trace calls compiled in.
 */
#define TRACE
using System.IO;
using System.Diagnostics;

internal sealed partial class TraceOutput {
    private sealed partial class TraceTextWriter : TextWriter {
        public override void Close() { Trace.Close(); }
        public override void Flush() { Trace.Flush(); }

        public override void Write(string value) { Trace.Write(value); }
        public override void Write(object value) { Trace.Write(value); }
        /// <summary>
        /// Formatted overloads apply the writer's FormatProvider first, then pass one finished
        /// string to Trace.
        /// </summary>
        public override void Write(string format, params object[] args) { Trace.Write(string.Format(FormatProvider, format, args)); }

        public override void WriteLine(string value) { Trace.WriteLine(value); }
        public override void WriteLine(object value) { Trace.WriteLine(value); }
        public override void WriteLine(string format, params object[] args) { Trace.WriteLine(string.Format(FormatProvider, format, args)); }
    }
}
