/*
 * Adapts the TextWriter API to System.Diagnostics.Trace: the nested writer passes each overridden
 * write, flush and close call straight to Trace, so text given to it reaches the trace listeners
 * rather than a stream.
 */
using System.Diagnostics;
using System.IO;

internal sealed class TraceRedirect
{
	private sealed class TraceTextWriter : TextWriter
	{
		public override void Close()
		{
			// Trace.Close flushes and closes Trace's process-wide listeners, not only this writer.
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
		public override void WriteLine(string value, params object[] arg)
		{
			System.Diagnostics.Trace.WriteLine(string.Format(this.FormatProvider, value, arg));
		}
	}
}
