/*
 * Maps a TextEncoding to a .NET Encoding: Unicode11 and Unicode2 give big-endian UTF-16, and every
 * other value gives UTF-8.
 */
using System.Text;

internal static class EncodingExtensions
{
	public static Encoding GetEncoding(this TextEncoding encoding)
	{
		if (encoding == TextEncoding.Unicode11 || encoding == TextEncoding.Unicode2)
			return Encoding.BigEndianUnicode;
			
		return Encoding.UTF8;
	}
}
