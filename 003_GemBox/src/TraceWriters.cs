/*
 * Adapts a TextWriter onto System.Diagnostics.Trace, so code written against TextWriter sends its
 * output to whatever trace listeners are configured.
 */
using System.IO;

internal sealed class TraceWriters
{
    private sealed class TraceTextWriter : TextWriter
    {
        /// <summary>
        /// Closes the process-wide Trace, flushing and closing every listener, not just this
        /// writer.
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
        /// Trace has no formatting overload, so the text is formatted here with this writer's
        /// FormatProvider before it is passed on.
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
