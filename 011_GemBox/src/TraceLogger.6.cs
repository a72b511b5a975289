/*
 * Writes a message to System.Diagnostics.Trace when the configured level allows it, adding a
 * timestamp prefix if enabled. TRACE is defined so the Trace calls compile here.
 */
#define TRACE

internal static partial class TraceLogger
{
    private static void Write(string message, TraceLogger.LogLevel level)
    {
        // A message is written when currentLevel's numeric value is at least its level's, so a
        // larger currentLevel lets more messages through.
        if ((int)currentLevel >= (int)level && includeTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(ace.ibp(834901473) + message, (object)System.DateTime.Now));
            }
            catch (System.Exception)
            {
                // The message is part of the format string, so braces in it can make Format throw;
                // this fallback writes it with another prefix and no time.
                System.Diagnostics.Trace.WriteLine(ace.ibp(834901466) + message);
            }
        }
        else if ((int)currentLevel >= (int)level)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
