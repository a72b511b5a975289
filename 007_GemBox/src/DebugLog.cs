/*
 * Keeps a process-wide switch that decides whether GetTraceWriter hands out Console.Out or
 * TextWriter.Null, which discards everything. The nested TraceWriter forwards TextWriter calls to
 * System.Diagnostics.Trace and formats with the invariant culture. Defining TRACE at the top keeps
 * those Trace calls compiled in, since Trace's methods are conditional on that symbol.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class DebugLog
{
    /// <summary>
    /// Static and shared by all callers. It defaults to false, so output is discarded until
    /// SetEnabled(true).
    /// </summary>
    private static bool enabled;

    public DebugLog()
    {
    }

    public static bool IsEnabled()
    {
        return enabled;
    }

    public static void SetEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// The switch is read on each call, so a writer obtained while disabled stays TextWriter.Null
    /// after enabling.
    /// </summary>
    public static TextWriter GetTraceWriter()
    {
        if (!IsEnabled())
        {
            return TextWriter.Null;
        }
        return Console.Out;
    }

    private sealed class TraceWriter : TextWriter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TraceWriter Instance = new TraceWriter();

        public override Encoding Encoding => Encoding.Default;

        public override IFormatProvider FormatProvider => CultureInfo.InvariantCulture;

        private TraceWriter()
        {
        }

        /// <summary>
        /// Trace.Close flushes and closes the registered trace listeners, not just this writer.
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
        /// Formatting ignores the current culture: "{0:N1}" with 1234.5 always gives "1,234.5".
        /// </summary>
        public override void Write(string format, params object[] args)
        {
            Trace.Write(string.Format(FormatProvider, format, args));
        }

        public override void WriteLine(object value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string value)
        {
            Trace.WriteLine(value);
        }

        public override void WriteLine(string format, params object[] args)
        {
            Trace.WriteLine(string.Format(FormatProvider, format, args));
        }
    }
}
