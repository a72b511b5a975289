/*
 * Keeps one process-wide switch for diagnostic output: GetOutput hands out the console writer when
 * the switch is on, and a writer that discards everything when it is off. The nested writer
 * forwards each call to System.Diagnostics.Trace, whose methods are conditional on the TRACE
 * symbol defined here, so those calls stay compiled in.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class DebugOutput2
{
    /// <summary>
    /// Shared by every caller through the static accessors; false until SetEnabled(true) is called.
    /// </summary>
    private static bool enabled;

    public DebugOutput2() { }

    public static bool IsEnabled()
    {
        return enabled;
    }

    public static void SetEnabled(bool value)
    {
        enabled = value;
    }

    public static TextWriter GetOutput()
    {
        if (!IsEnabled())
            return TextWriter.Null;
        return Console.Out;
    }

    private sealed class TraceWriter : TextWriter
    {
        private TraceWriter() { }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TraceWriter Instance = new TraceWriter();

        public override Encoding Encoding => Encoding.Default;

        public override IFormatProvider FormatProvider => CultureInfo.InvariantCulture;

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
            // Formats with the invariant-culture FormatProvider first, so Trace receives one
            // finished string.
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
