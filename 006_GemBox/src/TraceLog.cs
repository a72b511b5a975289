/*
 * Switchable trace output. A static flag decides whether GetTraceWriter returns Console.Out or
 * TextWriter.Null, so callers can write without checking the flag. A nested singleton TextWriter
 * forwards writes to System.Diagnostics.Trace and formats with the invariant culture. TRACE is
 * defined at the top because the Trace methods are conditional on that symbol.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class TraceLog
{
    /// <summary>
    /// Unsynchronized and false until SetTraceEnabled is called.
    /// </summary>
    private static bool traceEnabled;

    public static bool IsTraceEnabled()
    {
        return traceEnabled;
    }

    public static void SetTraceEnabled(bool value)
    {
        traceEnabled = value;
    }

    public static TextWriter GetTraceWriter()
    {
        if (!IsTraceEnabled())
        {
            return TextWriter.Null;
        }

        return Console.Out;
    }

    private sealed class TraceWriter : TextWriter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TraceWriter Instance = new();

        private TraceWriter()
        {
        }

        public override System.Text.Encoding Encoding => System.Text.Encoding.Default;

        public override IFormatProvider FormatProvider => System.Globalization.CultureInfo.InvariantCulture;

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

        public override void Write(string format, params object[] arg)
        {
            // The format string is expanded here because Trace.Write has no format overload.
            System.Diagnostics.Trace.Write(string.Format(this.FormatProvider, format, arg));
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
            System.Diagnostics.Trace.WriteLine(string.Format(this.FormatProvider, format, arg));
        }
    }
}
