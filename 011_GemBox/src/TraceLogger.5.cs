/*
 * Writes a message to Trace when the current level is at or above the message's level, optionally
 * with a timestamp prefix.
 */
using System;
using System.Diagnostics;

// ReSharper disable once CheckNamespace

/// <summary>
/// Internal <see cref="Trace"/> logging methods.
/// </summary>
internal static partial class TraceLogger
{
    private static void Write(string message, TraceLogger.LogLevel level)
    {
        if (currentLevel >= level && includeTimestamp)
        {
            try
            {
                Trace.WriteLine(string.Format(af.ant(1777186699) + message, DateTime.Now));
            }
            catch (Exception)
            {
                // Braces in the message can make string.Format throw; this fallback writes it
                // unformatted.
                Trace.WriteLine(af.ant(1777186718) + message);
            }
        }
        else if (currentLevel >= level)
        {
            // Timestamps off: the message is written as is.
            Trace.WriteLine(message);
        }
    }
}
