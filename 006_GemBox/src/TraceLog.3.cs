/*
 * Writes a message to Trace only when the configured Level is at least the given level, optionally
 * prefixed with the current time.
 */
using System;
using System.Diagnostics;

internal static partial class TraceLog
{
    private static void Write(string message, TraceLog.TraceLevel level)
    {
        if (Level >= level)
        {
            if (UseTimestamp)
            {
                try
                {
                    Trace.WriteLine(string.Format(StringTable.GetString(-1041472360) + message, DateTime.Now));
                }
                catch (Exception)
                {
                    // The message becomes part of the format string, so braces in it can make
                    // string.Format throw; this fallback writes it unformatted.
                    Trace.WriteLine(StringTable.GetString(-1041472377) + message);
                }
            }
            else if (Level >= level)
            {
                Trace.WriteLine(message);
            }
        }
    }
}
