/*
 * Sends diagnostic text to System.Diagnostics.Trace. TraceHelper.WriteLine drops messages above
 * the jcn level and, when jcm is set, adds a time-formatted prefix. TraceTextWriter exposes Trace
 * through the TextWriter API. The TRACE symbol is required because Trace methods compile only when
 * it is defined.
 */
#define TRACE

internal static partial class TraceHelper
{
	private static void WriteLine(string message, System.Diagnostics.TraceLevel level)
	{
		// TraceLevel runs from Off (0) to Verbose (4), so a jcn of Info passes Error, Warning and
		// Info but drops Verbose.
		if (jcn >= level && jcm)
		{
			try
			{
				// The message joins the format string, so braces inside it become format items,
				// and a stray "{" throws FormatException.
				System.Diagnostics.Trace.WriteLine(string.Format(azb.qnp(439520988) + message, System.DateTime.Now));
			}
			catch (System.Exception)
			{
				// A failed format still writes the message, with a fixed prefix and no time.
				System.Diagnostics.Trace.WriteLine(azb.qnp(439520983) + message);
			}
		}
		else if (jcn >= level)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}
	}
}
internal sealed class TraceWriters
{
	private sealed class TraceTextWriter : System.IO.TextWriter
	{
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

		public override void Write(string format, params object[] args)
		{
			// Trace has no format overloads, so the writer's FormatProvider formats the text
			// first.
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
