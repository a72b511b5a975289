/*
 * Writes a message through System.Diagnostics.Trace only when CurrentLevel is at least the given
 * level, prefixing a formatted DateTime.Now if IncludeTimestamp is set.
 */
using System;
using System.Diagnostics;

internal static partial class TraceWriter
{
    private static void Write(string message, TraceWriter.TraceLevel level)
    {
        if (CurrentLevel >= level && IncludeTimestamp)
        {
            try
            {
                Trace.WriteLine(string.Format(TraceMessages.GetString(-1046751565), DateTime.Now) + message);
            }
            catch (Exception)
            {
                // If formatting the timestamp prefix throws, the message is still written, behind
                // another prefix.
                Trace.WriteLine(TraceMessages.GetString(-1046751572) + message);
            }
        }
        else if (CurrentLevel >= level)
        {
            Trace.WriteLine(message);
        }
    }
}
