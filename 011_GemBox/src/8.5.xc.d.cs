/*
 * Sends diagnostic text to System.Diagnostics.Trace: TraceLog.Write filters by Level and can add a
 * time prefix, while TraceTextWriter lets TextWriter callers write to Trace. Defining TRACE keeps
 * the Trace calls compiled in.
 */
#define TRACE

using System;
using System.IO;

internal static partial class TraceLog
{
    private static void Write(string message, TraceLevel level)
    {
        // Writes only when the configured Level is at least the message's level.
        if (Level >= level && IncludeTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(EncodedStrings.Get(919469224) + message, DateTime.Now));
            }
            catch (Exception)
            {
                // The message is appended to the format string, so braces in it, as in "a{b", make
                // string.Format throw; this fallback writes a fixed prefix without the time.
                System.Diagnostics.Trace.WriteLine(EncodedStrings.Get(919469203) + message);
            }
        }
        else if (Level >= level)
            System.Diagnostics.Trace.WriteLine(message);
    }
}

internal sealed class TraceWriterHost
{
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.Default; }
        }

        public override void Close()
        {
            // Closes Trace's shared listeners, not only this writer.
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

        public override void Write(string format, params object[] arg)
        {
            System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, arg));
        }

        public override void WriteLine(object value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            System.Diagnostics.Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] arg)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, arg));
        }
    }
}
