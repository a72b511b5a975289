/*
 * Writes a message to System.Diagnostics.Trace when Level is at least its severity, optionally
 * prefixing the current time.
 */
using System;

/// <summary>
/// Writes trace messages filtered by severity level.
/// </summary>
internal static partial class TraceLogger
{
	private static void Logging(string s, LogLevel i)
	{
		if (Level >= i && IncludeTimestamp)
		{
			try
			{
				// Because s is part of the format string, braces in it can throw FormatException.
				System.Diagnostics.Trace.WriteLine(string.Format(TextLookup.GetString(-392979552) + s, DateTime.Now));
			}
			catch (Exception)
			{
				// Fallback writes without the timestamp.
				System.Diagnostics.Trace.WriteLine(TextLookup.GetString(-392979529) + s);
			}
		}
		else if (Level >= i)
		{
			System.Diagnostics.Trace.WriteLine(s);
		}
	}
}
