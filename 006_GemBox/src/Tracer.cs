/*
 * Sends messages whose level is at or below the Level threshold to Trace, with an optional
 * timestamp.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Assists the debugging
/// </summary>
internal static partial class Tracer
{
    private static void WriteLine(string message, TraceLevel level)
    {
        if (Level >= level && IncludeTimestamp)
        {
            try
            {
                // The message becomes part of the format string, so braces in it can throw, and
                // the catch then writes it with a "[DEBUG]" prefix instead of the time.
                Trace.WriteLine(string.Format("{0}  " + message, DateTime.Now));
            }
            catch (Exception)
            {
                Trace.WriteLine("[DEBUG]" + message);
            }
        }
        else if (Level >= level)
        {
            Trace.WriteLine(message);
        }
    }
}
