/*
 * Reads plain-text numeric headers byte by byte from a PooledReadStream. SkipWhitespace steps over
 * tabs, line feeds, carriage returns, spaces and '#' comments, then leaves the stream on the first
 * other byte so TryReadInt can read a decimal value from there.
 */
using System.IO;

internal static class ByteStreamExtensions
{
	public static bool SkipWhitespace(this PooledReadStream a)
	{
		while (true)
		{
			var num = a.ReadByte();
			if (num < 0)
			{
				return false;
			}
			if (num == 35)
			{
				while (true)
				{
					var num2 = a.ReadByte();
					if (num2 < 0)
					{
						return false;
					}
					if (num2 == 10)
					{
						break;
					}
				}
				// A comment counts as one line feed, so the loop goes on skipping whitespace after
				// it.
				num = 10;
			}
			switch (num)
			{
				case 9:
				case 10:
				case 13:
				case 32:
					break;
				default:
					a.Seek(-1L, SeekOrigin.Current);
					return true;
			}
		}
	}
	public static bool TryReadInt(this PooledReadStream a, out int b)
	{
		b = 0;
		while (true)
		{
			var num = a.ReadByte();
			if (num < 0)
			{
				return false;
			}
			var num2 = num - 48;
			if (num2 < 0 || num2 > 9)
			{
				// The byte that ends the number is consumed and not pushed back. For "42 ", b
				// becomes 42. At end of stream the result is false, even if digits were read.
				return true;
			}
			b = b * 10 + num2;
		}
	}
}
