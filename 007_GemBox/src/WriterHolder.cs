/*
 * Process-wide TextWriter slot that starts as TextWriter.Null, which discards writes, until
 * SetWriter replaces it.
 */
using System.IO;

internal static class WriterHolder
{
    private static TextWriter writer = TextWriter.Null;

    public static TextWriter GetWriter()
    {
        return writer;
    }

    public static void SetWriter(TextWriter value)
    {
        writer = value;
    }
}
