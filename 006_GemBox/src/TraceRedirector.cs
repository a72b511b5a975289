/*
 * Routes diagnostic text to System.Diagnostics.Trace: the logger filters messages by level and may
 * prefix a timestamp, while the nested writer lets code that expects a TextWriter send its output
 * to the same Trace listeners. Defining TRACE keeps the Trace calls compiled in.
 */
#define TRACE

using System;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics;

internal static partial class TraceLogger
{
    private static void PrepareDiagnosticMessage(string val, LogLevel diagnosticsTraceLevel)
    {
        // Only messages whose level is at or below the configured threshold are written.
        if (diagnosticsTraceLevel <= _DiagnosticsTraceLevel)
        {
            if (UseLogFileTimestampCore)
            {
                try
                {
                    // The message is joined into the format string, so a brace in it can make
                    // string.Format throw; the catch below then writes it without a timestamp,
                    // under a fixed tag.
                    Trace.WriteLine(string.Format("[{0:dd-MM-yyyy, HH:mm:ss.ffffff}] " + val, DateTime.Now));
                }
                catch (Exception)
                {
                    Trace.WriteLine("[Logging_CouldNotUseTimestamp] " + val);
                }
            }
            else Trace.WriteLine(val);
        }
    }
}

internal sealed class TraceRedirector
{
    /// <summary>
    /// Treats output redirected to <see cref="System.Diagnostics.Trace"/> as <see cref="System.IO.TextWriter"/>.
    /// </summary>
    private sealed class TraceTextWriter : TextWriter
    {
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

        public override void Write(string format, params object[] args)
        {
            // Formats with the writer's own FormatProvider, then hands one finished string to
            // Trace.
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
