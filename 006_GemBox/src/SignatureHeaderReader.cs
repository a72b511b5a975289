/*
 * Checks a 16-byte header and returns SettingsProvider's instance on a match, otherwise null.
 */
using System;

internal sealed class SignatureHeaderReader : FormatDetector2
	{
	public SignatureHeaderReader()
		{
		}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetHeaderSize() => 16;

	public ICatalog Parse(ReadOnlySpan<byte> header) => IsValidHeader(header) ? SettingsProvider.GetInstance() : (ICatalog)null;

	private bool IsValidHeader(ReadOnlySpan<byte> header)
		{
		// Shorter input fails; byte 1 must be 0 or 1, byte 2 a known ImageType, bytes 3–7 zero
		// when byte 1 is 0, and neither pair 12–13 nor 14–15 all zero.
		if (header.Length >= GetHeaderSize())
			{
			if (header[1] != 0 && header[1] != 1)
				return false;

			if (!ImageTypeExtensions.IsKnownImageType((ImageType)header[2]))
				return false;

			if (header[1] == 0)
				{
				if (header[3] != 0 || header[4] != 0 || header[5] != 0 || header[6] != 0 || header[7] != 0)
					return false;
				}

			if ((header[12] == 0 && header[13] == 0) || (header[14] == 0 && header[15] == 0))
				return false;

			return true;
			}
		return false;
		}
	}
