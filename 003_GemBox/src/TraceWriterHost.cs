/*
 * Routes TextWriter output to System.Diagnostics.Trace, so anything written through this writer
 * reaches the registered trace listeners; TRACE is defined because Trace methods are conditional
 * on it and would otherwise be dropped.
 */
#define TRACE
using System.Diagnostics;
using System.IO;

internal sealed class TraceWriterHost
{
	private sealed class TraceTextWriter : TextWriter
	{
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

		public override void Write(string format, params object[] args)
		{
			// Formats with this writer's FormatProvider first, then hands Trace one finished
			// string.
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
