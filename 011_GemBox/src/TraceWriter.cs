/*
 * Writes a trace line when bnh is at least the message level. If bng is also set, the prefixed
 * message is formatted with the current time, falling back to the unformatted prefixed text when
 * formatting throws.
 */
#define TRACE

using System;
using System.Diagnostics;

internal static partial class TraceWriter
	{
		private static void Write(string message, TraceWriter.au level)
		{
			if (bnh >= level && bng)
			{
				try
				{
					Trace.WriteLine(string.Format("GemBox.Document - " + message, DateTime.Now));
				}
				catch (Exception)
				{
					Trace.WriteLine("GemBox.Document - " + message);
				}
			}
			else if (bnh >= level)
			{
				Trace.WriteLine(message);
			}
		}
	}
