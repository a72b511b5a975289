/*
 * Forwards to StreamExtensions3.ReadBlock, passing count twice and true.
 */
using System.IO;

internal static class StreamExtensions5
{
    public static void ReadExactly(this Stream stream, byte[] buffer, int offset, int count)
    {
        StreamExtensions3.ReadBlock(stream, buffer, offset, count, count, true);
    }
}
