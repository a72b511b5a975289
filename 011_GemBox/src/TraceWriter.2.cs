/*
 * Writes a trace message when the current level admits it, adding a timestamped prefix if enabled.
 */
using System;
using System.Diagnostics;

internal static partial class TraceWriter {
    private static void Write(string message, TraceLevel level) {
        if (currentLevel >= level && includeTimestamp) {
            try {
                Trace.WriteLine(string.Format(StringLookup.GetString(-708536718) + message, DateTime.Now));
            } catch (Exception) {
                // Braces in the message can make string.Format throw, so this writes another
                // prefix plus the message, unformatted.
                Trace.WriteLine(StringLookup.GetString(-708536711) + message);
            }
        } else if (currentLevel >= level) {
            Trace.WriteLine(message);
        }
    }
}
