#define TRACE

using System.Diagnostics;
using System.IO;

internal sealed class TraceOutput
{
    /// <summary>
    /// Every call here goes to System.Diagnostics.Trace, whose methods compile only when TRACE is
    /// defined, which is why the file defines it at the top.
    /// </summary>
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;

        // Closes the trace output.
        public override void Close()
        {
            // This closes the shared Trace listeners for the whole process, not just this writer.
            System.Diagnostics.Trace.Close();
        }

        // Called when data is flushed.
        public override void Flush()
        {
            System.Diagnostics.Trace.Flush();
        }

        // Called when an object is written without the new line ending.
        public override void Write(object s)
        {
            System.Diagnostics.Trace.Write(s);
        }

        // Called when data is written without the new line ending.
        public override void Write(string s)
        {
            System.Diagnostics.Trace.Write(s);
        }

        // Called when formatted data is written without the new line ending.
        public override void Write(string s, params object[] @as)
        {
            // Formatting uses this writer's FormatProvider rather than Trace's own overloads, so
            // the culture follows the writer.
            System.Diagnostics.Trace.Write(string.Format(FormatProvider, s, @as));
        }

        // Called when an object is written with the new line ending.
        public override void WriteLine(object s)
        {
            System.Diagnostics.Trace.WriteLine(s);
        }

        // Called when data is written with the new line ending.
        public override void WriteLine(string s)
        {
            System.Diagnostics.Trace.WriteLine(s);
        }

        // Called when formatted data is written with the new line ending.
        public override void WriteLine(string s, params object[] @as)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, s, @as));
        }
    }
}
