/*
 * Writes a message to Trace when the current level permits, optionally timestamped; defining TRACE
 * keeps the Trace calls compiled in.
 */
#define TRACE
using System;
using System.Diagnostics;

internal static partial class TraceLogger
{
	private static void TraceMessage(string format, LogLevel level)
	{
		if (currentLevel >= level && printDateTime)
		{
			try
			{
				// The message becomes part of the format string, so stray braces throw and fall to
				// the untimestamped write below.
				Trace.WriteLine(string.Format(arp.nck(-872516803) + format, DateTime.Now));
				return;
			}
			catch (Exception)
			{
				Trace.WriteLine(arp.nck(-872516822) + format);
				return;
			}
		}
		if (currentLevel >= level)
		{
			Trace.WriteLine(format);
		}
	}
}
