/*
 * Writes a message to Trace when bdg is at least its level, adding a DateTime.Now prefix if bdf is
 * set; defining TRACE keeps the Trace calls compiled.
 */
#define TRACE

using System;
using System.Diagnostics;

internal static partial class TraceLogger
{
	private static void bdh(string message, TraceLogger.TraceLevel level)
	{
		if ((int)TraceLogger.bdg >= (int)level && TraceLogger.bdf)
		{
			try
			{
				Trace.WriteLine(string.Format(wg.fho(-983716289) + message, DateTime.Now));
			}
			catch (Exception)
			{
				// If formatting throws, for example because message contains braces, the message
				// is written with a fixed prefix and no time.
				Trace.WriteLine(wg.fho(-983716320) + message);
			}
		}
		else if ((int)TraceLogger.bdg >= (int)level)
		{
			Trace.WriteLine(message);
		}
	}
}
