internal static partial class TraceLogger {
    /// <summary>
    /// Writes the message to Trace only when CurrentLevel is at least level, and IncludeTimestamp
    /// selects the formatted variant.
    /// </summary>
    private static void Write(string message, TraceLogger.TraceLevel level) {
        if (CurrentLevel >= level && IncludeTimestamp) {
            try {
                // The message becomes part of the format string, so stray braces in it can make
                // string.Format throw.
                System.Diagnostics.Trace.WriteLine(string.Format(StringResolver.Resolve(1011392993) + message, System.DateTime.Now));
            } catch (System.Exception) {
                // The fallback writes a resolved prefix and the message without formatting.
                System.Diagnostics.Trace.WriteLine(StringResolver.Resolve(1011393014) + message);
            }
        } else if (CurrentLevel >= level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
