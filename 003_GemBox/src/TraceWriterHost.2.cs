/*
 * TextWriter adapter that forwards writes, flushes and closes to the static Trace class, so text
 * written through it reaches the registered trace listeners.
 */
#define TRACE

using System.IO;
using System.Text;
using System.Diagnostics;

internal sealed class TraceWriterHost
{
    sealed class TraceTextWriter : TextWriter
    {
        /// <summary>
        /// Reports UTF-16; the text reaches Trace as strings, so the listeners decide how it is
        /// stored.
        /// </summary>
        public override Encoding Encoding { get { return Encoding.Unicode; } }

        /// <summary>
        /// Closes the global Trace listeners, not just this writer.
        /// </summary>
        public override void Close()
        {
            Trace.Close();
        }

        public override void Flush()
        {
            Trace.Flush();
        }


        public override void Write(object value)
        {
            Trace.Write(value);
        }

        public override void Write(string value)
        {
            Trace.Write(value);
        }

        /// <summary>
        /// Formats with this writer's FormatProvider, then passes one finished string to Trace.
        /// </summary>
        public override void Write(string format, params object[] arg)
        {
            Trace.Write(string.Format(this.FormatProvider, format, arg));
        }


        public override void WriteLine(object value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] arg)
        {
            Trace.WriteLine(string.Format(this.FormatProvider, format, arg));
        }
    }
}
