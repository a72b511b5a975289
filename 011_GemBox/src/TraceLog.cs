/*
 * Writes messages to System.Diagnostics.Trace when traceLevel reaches the given level, optionally
 * timestamped; defining TRACE keeps the conditional Trace calls compiled.
 */
#define TRACE

internal static partial class TraceLog
{
    private static void Write(string message, TraceLevel level)
    {
        if (traceLevel >= level && includeTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(StringTable.GetString(-1712137337) + message, System.DateTime.Now));
            }
            catch (System.Exception)
            {
                // Formatting can fail, for example on stray braces in message; the message is then
                // written with another prefix and no timestamp.
                System.Diagnostics.Trace.WriteLine(StringTable.GetString(-1712137326) + message);
            }
        }
        else if (traceLevel >= level)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
