/*
 * Adds WriteBuffer to Stream, which passes its arguments on to StreamExtensions2.ReadExactly.
 */
using System.IO;

static class StreamExtensions
{
	public static void WriteBuffer(this Stream stream, byte[] buffer, int offset, int count)
	{
		StreamExtensions2.ReadExactly(stream, buffer, offset, count, count, true);
	}
}
