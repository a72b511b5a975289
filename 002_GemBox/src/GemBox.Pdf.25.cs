/*
 * Sends TextWriter output to the System.Diagnostics.Trace listeners through a private nested
 * writer, and defining TRACE keeps its Trace calls compiled in.
 */
#define TRACE

using System;
using System.IO;
using System.Text;
using DT = System.Diagnostics.Trace;

// ReSharper disable once CheckNamespace
internal sealed class TraceOutput {
    private sealed class TraceTextWriter : TextWriter {
        public override Encoding Encoding => Encoding.Unicode;

        /// <summary>
        /// Closing this writer closes the shared Trace listeners too.
        /// </summary>
        public override void Close() => DT.Close();
        public override void Flush() => DT.Flush();

        public override void Write(Object value) => DT.Write(value);
        public override void Write(String value) => DT.Write(value);
        /// <summary>
        /// Formats with the writer's FormatProvider first, because Trace.Write takes only finished
        /// text.
        /// </summary>
        public override void Write(String format, params Object[] arg) => DT.Write(String.Format(FormatProvider, format, arg));

        public override void WriteLine(Object value) => DT.WriteLine(value);
        public override void WriteLine(String value) => DT.WriteLine(value);
        public override void WriteLine(String format, params Object[] arg) => DT.WriteLine(String.Format(FormatProvider, format, arg));
    }
}
