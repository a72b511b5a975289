/*
 * Defines TRACE so that the Trace calls below are compiled in. TraceWriter is a TextWriter that
 * forwards every write, flush and close to System.Diagnostics.Trace, and it formats composite
 * strings with its own FormatProvider first.
 */
#define TRACE

using System.Diagnostics;
using System.IO;

internal sealed partial class TraceOutput
{
	private sealed partial class TraceWriter : TextWriter
	{
		public override void Close()
		{
			// Trace.Close flushes and closes all trace listeners, not just this writer.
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
