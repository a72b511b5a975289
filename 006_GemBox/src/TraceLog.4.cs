/*
 * Sends a message to Trace when Level reaches its level, with the current time when UseTimestamp
 * is set; defining TRACE keeps the Trace calls compiled in.
 */
#define TRACE

internal static partial class TraceLog
{
    private static void Write(string message, TraceLog.TraceLevel level)
    {
        if (Level >= level && UseTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(StringTable.Get(765775606) + message, System.DateTime.Now));
            }
            catch (System.Exception)
            {
                // If formatting throws, such as on braces inside message, the message is still
                // written, just without the time.
                System.Diagnostics.Trace.WriteLine(StringTable.Get(765775585) + message);
            }
        }
        else if (Level >= level)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
