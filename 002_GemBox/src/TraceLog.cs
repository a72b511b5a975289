/*
 * Redirects text written to a TextWriter into the static Trace class, so code that writes to a
 * writer ends up in the registered Trace listeners; each override forwards directly, and the
 * formatted overloads build their string first.
 */
using System.Diagnostics;

// Converts all TextWriter write operations to Trace write operations.
sealed class TraceLog
{
	private sealed class TraceWriter : System.IO.TextWriter
	{
        public override void Close()
        {
            // Trace listeners are process-wide, so this closes them for every other Trace user
            // too.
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
            // No provider is passed to the base constructor, so FormatProvider here is the current
            // culture.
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
