/*
 * Sends messages within the set level to Trace, optionally time-stamped; defining TRACE keeps
 * those calls compiled.
 */
#define TRACE

using System;
using System.Diagnostics;

static partial class TraceWriter
{
	static void Write(string text, TraceLevel level)
	{
		if (logLevel >= level)
		{
			if (logElapsedTime)
			{
				try
				{
					Trace.WriteLine(String.Format("[{0:HH:mm:ss:fff}] " + text, DateTime.Now));
				}
				catch (Exception)
				{
					// Braces in the text can break the format string; the blank prefix keeps the
					// columns aligned.
					Trace.WriteLine("[                ] " + text);
				}
			}
			else if (logLevel >= level)
			{
				Trace.WriteLine(text);
			}
		}
	}
}
