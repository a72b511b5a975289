/*
 * Writes a message to System.Diagnostics.Trace when the level check passes, prefixing a
 * time-formatted resource string if the second flag is set.
 */
using System;
using System.Diagnostics;

internal static partial class TraceWriter
{
    private static void fry(string message, TraceLevel level)
    {
        if (frx >= level && frw)
            try
            {
                // The message becomes part of the format string, so braces inside it can make
                // Format throw.
                Trace.WriteLine(string.Format(ResourceStrings.lxb(433011943) + message, DateTime.Now));
            }
            catch (Exception)
            {
                // On any exception, the line is written without the time.
                Trace.WriteLine(ResourceStrings.lxb(433011952) + message);
            }
        else if (frx >= level) Trace.WriteLine(message);
    }
}
