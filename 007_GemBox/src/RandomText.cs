/*
 * Helpers for random text and encodings: a body-name lookup with one special case, random strings
 * of letters, digits and a few punctuation marks drawn from a cryptographic generator, and plain
 * string concatenation.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal static class RandomText
{
	public static string GetBodyName(Encoding encoding)
	{
		// Code page 932 returns a pooled name instead of Encoding.BodyName.
		if (encoding.CodePage == 932)
		{
			return StringPool.GetString(-1530346179);
		}

		return encoding.BodyName;
	}

	public static string GenerateRandomString(int length)
	{
		if (length is < 1 or > 70)
		{
			throw new ArgumentOutOfRangeException(nameof(length), StringPool.GetString(-1530346176));
		}

		// Each round draws twice the requested length in bytes because most byte values are
		// rejected. The loop refills the buffer until enough characters pass the filter.
		byte[] buffer = new byte[length * 2];
		StringBuilder builder = new StringBuilder();

		while (true)
		{
			FillRandomBytes(buffer, false);

			for (int i = 0; i < buffer.Length; i++)
			{
				char ch = (char)buffer[i];

				// Keeps + , - . / 0-9 : A-Z and a-z, which is 68 of the 255 non-zero byte values.
				if (ch is > '*' and < ';' || ch is > '@' and < '[' || ch is > '`' and < '{')
				{
					builder.Append(ch);
				}

				if (builder.Length == length)
					return builder.ToString();
			}
		}
	}

	public static string GenerateRandomString()
	{
		return GenerateRandomString(15);
	}

	public static void FillRandomBytes(byte[] buffer, bool addZeroBytes)
	{
		// A new generator is created on every call. When addZeroBytes is false, GetNonZeroBytes is
		// used, so no byte is 0.
		RandomNumberGenerator rng = RandomNumberGenerator.Create();

		if (addZeroBytes)
		{
			rng.GetBytes(buffer);
		}
		else
		{
			rng.GetNonZeroBytes(buffer);
		}
	}

	public static string JoinStrings(string[] strings)
	{
		var sb = new StringBuilder();
		foreach (string value in strings)
			sb.Append(value);

		return sb.ToString();
	}
}
