internal sealed partial class TraceOutput
{
    /// <summary>
    /// Forwards each overridden write to System.Diagnostics.Trace, so the text reaches whatever
    /// trace listeners are registered rather than a stream of its own.
    /// </summary>
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
        /// <summary>
        /// UTF-16 is reported only as metadata; Trace receives strings, so nothing is encoded to
        /// bytes here.
        /// </summary>
        public override System.Text.Encoding Encoding => System.Text.Encoding.Unicode;

        /// <summary>
        /// Trace.Close flushes and closes the shared listeners, so closing this writer affects
        /// every other Trace user in the process.
        /// </summary>
        public override void Close()
        {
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

        /// <summary>
        /// Formats with the writer's FormatProvider first, so Trace gets one finished string.
        /// </summary>
        public override void Write(string format, params object[] args)
        {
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
