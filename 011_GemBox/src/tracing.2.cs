/*
 * Writes trace messages through System.Diagnostics.Trace when the configured level allows,
 * optionally with a timestamp prefix. TraceTextWriter exposes Trace as a TextWriter by forwarding
 * each write, flush and close to it. Defining TRACE keeps the Trace calls in this file compiled
 * in.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.IO;

internal static partial class TraceLog
{
	private static void writeIf(string msg, TraceLog.TraceLevel level)
	{
		if (TraceLog.traceLevel >= level && TraceLog.tracePrefix)
		{
			try
			{
				// Because msg becomes part of the format string, braces in it can make Format
				// throw; the catch then writes with another prefix and no DateTime argument.
				Trace.WriteLine(string.Format(strings.Decode(1772184417) + msg, DateTime.Now));
			}
			catch (Exception)
			{
				Trace.WriteLine(strings.Decode(1772184410) + msg);
			}
		}
		else if (TraceLog.traceLevel >= level)
		{
			Trace.WriteLine(msg);
		}
	}
}

internal sealed class TraceOutput
{
	private sealed class TraceTextWriter : TextWriter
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
		public override void Write(string format, params object[] arg)
		{
			// Trace has no format-string overload, so the text is formatted here with the writer's
			// FormatProvider.
			System.Diagnostics.Trace.Write(string.Format(base.FormatProvider, format, arg));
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
			System.Diagnostics.Trace.WriteLine(string.Format(base.FormatProvider, format, arg));
		}
	}
}
