/*
 * Forwards to StreamHelper.amcy, passing count twice and true.
 */
using System.IO;

internal static class StreamExtensions
{
	public static void ReadExactly(this Stream stream, byte[] buffer, int offset, int count)
	{
		StreamHelper.amcy(stream, buffer, offset, count, count, true);
	}
}
