/*
 * Sends text written through a standard TextWriter to System.Diagnostics.Trace and its listeners.
 * TRACE is defined because Trace calls are only compiled where that symbol exists.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Security;
using System.Text;

internal sealed class TraceOutput
{
	private sealed class TraceTextWriter : System.IO.TextWriter
	{
		public override Encoding Encoding
		{
			get { return Encoding.Unicode; }
		}

		public override void Close()
		{
			// Trace.Close closes the shared trace listeners, so it affects every Trace user and
			// not just this writer.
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
			// Trace.Write has no format overload, so the text is formatted here with the writer's
			// FormatProvider.
			System.Diagnostics.Trace.Write(String.Format(FormatProvider, format, args));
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
			System.Diagnostics.Trace.WriteLine(String.Format(FormatProvider, format, args));
		}
	}
}
