/*
 * Routes TextWriter output to System.Diagnostics.Trace. The TRACE symbol is defined in this file
 * so that the Trace calls, which are conditional on it, are compiled. Each override forwards
 * directly, and Close and Flush act on Trace's listeners.
 */
#define TRACE
using System;

internal sealed partial class TraceRedirect
{
	private sealed partial class TraceTextWriter : System.IO.TextWriter
	{
		public override void Close()
		{
			// Trace.Close flushes and then closes every registered listener, not only this writer.
			System.Diagnostics.Trace.Close();
		}

		public override void Flush()
		{
			System.Diagnostics.Trace.Flush();
		}

		public override void Write(Object value)
		{
			System.Diagnostics.Trace.Write(value);
		}

		public override void Write(String value)
		{
			System.Diagnostics.Trace.Write(value);
		}

		public override void Write(String format, params Object[] arg)
		{
			// Formats with this writer's FormatProvider first, then sends the finished string to
			// Trace.
			System.Diagnostics.Trace.Write(System.String.Format(FormatProvider, format, arg));
		}

		public override void WriteLine(Object value)
		{
			System.Diagnostics.Trace.WriteLine(value);
		}

		public override void WriteLine(String value)
		{
			System.Diagnostics.Trace.WriteLine(value);
		}

		public override void WriteLine(String format, params Object[] arg)
		{
			// Same formatting as Write, with a line terminator added by Trace.WriteLine.
			System.Diagnostics.Trace.WriteLine(System.String.Format(FormatProvider, format, arg));
		}
	}
}
