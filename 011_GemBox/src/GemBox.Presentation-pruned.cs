/*
 * Writes a message to System.Diagnostics.Trace when currentLevel is at least its level, optionally
 * timestamped, and defining TRACE keeps those Trace calls compiled.
 */
#define TRACE

internal static partial class TraceLogger
{
    private static void WriteMessage(string message, TraceLogger.LogLevel level)
    {
        if (currentLevel >= level && includeTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(wp.ezy(910553320), System.DateTime.Now) + message);
            }
            catch (System.Exception)
            {
                // If building the timestamp prefix throws, the message is still written, with
                // another prefix instead.
                System.Diagnostics.Trace.WriteLine(wp.ezy(910553341) + message);
            }
        }
        else if (currentLevel >= level)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
