internal static partial class TraceLogger {
    /// <summary>
    /// Writes to System.Diagnostics.Trace only when currentLevel is at least level; with
    /// includeTimestamp set, the current time is formatted into a decoded prefix.
    /// </summary>
    private static void Write(string message, LogLevel level) {
        if (currentLevel >= level && includeTimestamp) {
            try {
                System.Diagnostics.Trace.WriteLine(string.Format(StringDecoder.Decode(171160647) + message, System.DateTime.Now));
            } catch (System.Exception) {
                // Braces in message can make string.Format throw; the message is then written
                // after another decoded prefix, without the time.
                System.Diagnostics.Trace.WriteLine(StringDecoder.Decode(171160664) + message);
            }
        } else if (currentLevel >= level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
