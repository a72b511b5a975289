/*
 * Writes a message through System.Diagnostics.Trace when the configured level reaches the
 * message's level, optionally with a timestamp; defining TRACE keeps the conditional Trace calls
 * compiled.
 */
#define TRACE

using System;
using System.Diagnostics;

internal static partial class TraceWriter {
	
    private static void Write(string message, TraceWriter.TraceLevel messageLevel)
    {
        if (level >= messageLevel && includeTimestamp)
        {
            try
            {
                // The message joins the format string, so braces in it can make string.Format
                // throw; the catch then writes the message without a timestamp.
                Trace.WriteLine(string.Format(TraceMessages.GetString(-1185291820) + message, DateTime.Now));
            }
            catch (Exception)
            {
                Trace.WriteLine(TraceMessages.GetString(-1185291815) + message);
            }
        }
        else if (level >= messageLevel)
        {
            Trace.WriteLine(message);
        }
    }
}
