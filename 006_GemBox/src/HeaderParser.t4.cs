/*
 * Recognises a file by its first 12 bytes, with the RIFF signature at offset 0 and the WebP
 * signature at offset 8, ignoring the size field in between. It returns FileFormatProvider's
 * instance or null.
 */
using System;

internal sealed class HeaderParser : FormatDetector2
{
	public HeaderParser()
	{
	}

	public int GetHeaderLength()
	{
		return 12;
	}

	public ICatalog ParseSpan(ReadOnlySpan<byte> data)
	{
		return this.HasSignature(data) ? FileFormatProvider.GetInstance() : null;
	}

	private bool HasSignature(ReadOnlySpan<byte> data)
	{
		// The length test runs first so that the slices below never go past the end of short
		// input.
		return data.Length >= 12 && this.HasRiffSignature(data) && this.HasWebpSignature(data);
	}

	private bool HasRiffSignature(ReadOnlySpan<byte> data)
	{
		return data.Slice(0, 4).SequenceEqual(FormatNames.RiffSignature);
	}

	private bool HasWebpSignature(ReadOnlySpan<byte> data)
	{
		return data.Slice(8, 4).SequenceEqual(FormatNames.WebpSignature);
	}
}
