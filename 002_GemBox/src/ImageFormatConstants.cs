/*
 * Shared read-only encodings, name lists, a per-color-type bit-depth table and fixed byte
 * signatures used by image format code; the static fields are set once, when the class is first
 * used.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static class ImageFormatConstants
{
	public static readonly Encoding LegacyEncoding = System.Text.Encoding.GetEncoding(ResourceStrings.ResolveString(1898416399));

	public static readonly Encoding AsciiEncoding = System.Text.Encoding.ASCII;

	public static readonly Encoding Utf8Encoding = System.Text.Encoding.UTF8;

	public static readonly IEnumerable<string> PrimaryNames = new[] { ResourceStrings.ResolveString(1898405059) };

	public static readonly IEnumerable<string> AlternateNames = new[] { ResourceStrings.ResolveString(1898405107) };

	/// <summary>
	/// Allowed bit depths for each ColorType; for example Palette accepts 1, 2, 4 or 8 but not 16,
	/// while Rgb accepts only 8 or 16.
	/// </summary>
	public static readonly Dictionary<ColorType, byte[]> BitDepthsByColorType = new Dictionary<ColorType, byte[]>
	{
		[ColorType.Grayscale] = [1, 2, 4, 8, 16],
		[ColorType.Rgb] = [8, 16],
		[ColorType.Palette] = [1, 2, 4, 8],
		[ColorType.GrayscaleWithAlpha] = [8, 16],
		[ColorType.RgbWithAlpha] = [8, 16],
	};

	/// <summary>
	/// Returning constant bytes as ReadOnlySpan&lt;byte&gt; gives callers read-only data with no
	/// new array per call.
	/// </summary>
	public static ReadOnlySpan<byte> PngSignature()
	{
		return [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A];
	}

	public static ReadOnlySpan<byte> IccProfileSignature()
	{
		return [0x49, 0x43, 0x43, 0x20, 0x50, 0x72, 0x6F, 0x66, 0x69, 0x6C, 0x65];
	}

	public static ReadOnlySpan<byte> XmpHeaderBytes()
	{
		return [0x58, 0x4D, 0x4C, 0x3A, 0x63, 0x6F, 0x6D, 0x2E, 0x61, 0x64, 0x6F, 0x62, 0x65, 0x2E, 0x78, 0x6D, 0x70];
	}
}
