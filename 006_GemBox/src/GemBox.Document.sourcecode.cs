/*
 * Writes a trace message only when the current level is at or above its level, adding a timestamp
 * when enabled; the TRACE symbol keeps the Trace.WriteLine calls compiled in.
 */
#define TRACE

internal static partial class TraceWriter
{
    private static void Write(string message, TraceWriter.LogLevel level)
    {
        if ((int)CurrentLevel >= (int)level && UseTimestamp)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format(EncryptedStrings.Get(-2048588671) + message, (object)System.DateTime.Now));
            }
            catch (System.Exception)
            {
                // The message becomes part of the format string, so braces in it can make
                // string.Format throw; this writes the message with a prefix but no timestamp.
                System.Diagnostics.Trace.WriteLine(EncryptedStrings.Get(-2048588642) + message);
            }
        }
        else if ((int)CurrentLevel >= (int)level)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
