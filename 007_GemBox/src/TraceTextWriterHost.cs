using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class TraceTextWriterHost
{
    /// <summary>
    /// Redirects TextWriter output to the shared System.Diagnostics.Trace listeners instead of a
    /// stream.
    /// </summary>
    private sealed class TraceTextWriter : TextWriter
    {
        public override Encoding Encoding => Encoding.Default;

        public override void Write(object e) => Trace.Write(e);
        public override void Write(string e) => Trace.Write(e);
        /// <summary>
        /// Formats with FormatProvider first, so Trace receives one finished string.
        /// </summary>
        public override void Write(string e, params object[] @as) => Trace.Write(string.Format(FormatProvider, e, @as));
        public override void WriteLine(object e) => Trace.WriteLine(e);
        public override void WriteLine(string e) => Trace.WriteLine(e);
        public override void WriteLine(string e, params object[] @as) => Trace.WriteLine(string.Format(FormatProvider, e, @as));

        public override void Flush() => Trace.Flush();
        /// <summary>
        /// Closes the listeners that every Trace caller shares, not just this writer.
        /// </summary>
        public override void Close() => Trace.Close();
    }
}
