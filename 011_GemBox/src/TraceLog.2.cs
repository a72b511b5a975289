/*
 * Writes a message to System.Diagnostics.Trace when Level is at least the message's level, adding
 * a product prefix and timestamp only when Enabled.
 */
using System;

internal static partial class TraceLog
{
	private static void Log(string message, LogLevel level)
	{
		if (Level >= level && Enabled)
		{
			try
			{
				// The message becomes part of the format string, so braces in it can throw; the
				// catch then writes it without the timestamp.
				System.Diagnostics.Trace.WriteLine(string.Format("[GemBox.Presentation {0}] " + message, DateTime.Now));
			}
			catch (Exception)
			{
				System.Diagnostics.Trace.WriteLine("[GemBox.Presentation] " + message);
			}
		}
		else if (Level >= level)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}
	}
}
