internal static partial class Tracing
{
    /// <summary>
    /// Writes only when currentLevel is at or above level; with includeTimestamp, the resource text
    /// becomes a format prefix whose argument is DateTime.Now.
    /// </summary>
    private static void WriteTrace(string message, TraceLevel level)
    {
        if (currentLevel >= level && includeTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(ResourceText.GetString(1833837770) + message, System.DateTime.Now));
            }
            catch (System.Exception)
            {
                // Reached when string.Format throws, for example on unbalanced braces in message,
                // which is part of the format string; the line is still written, without the time.
                System.Diagnostics.Trace.WriteLine(ResourceText.GetString(1833837809) + message);
            }
        }
        else if (currentLevel >= level)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
