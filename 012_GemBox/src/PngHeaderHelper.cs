/*
 * Settles PNG encoder settings before pixels are written. ApplyHeaderDefaults fills each unset
 * header field from the options, or from defaults chosen by the pixel type. It replaces a bit
 * depth the color type does not allow with 8 bits, then reports whether samples are 16-bit and how
 * many bytes a pixel takes. ResolveBitDepth picks the final depth, raising it for palette images
 * so every palette index fits, and throws for depths the color type does not allow.
 */
using System;

#pragma warning disable CA1045, CA1806

internal static class PngHeaderHelper
{
	/// <summary>
	/// Initializes encoded parameters used in filters and sets default values based on specified image and parameters.
	/// </summary>
	public static void ApplyHeaderDefaults<TPixel>(bt header, Descriptor options, out bool use16Bit, out int bytesPerPixel) where TPixel : unmanaged, IElement<TPixel>
	{
		// Assign initial parameter values.
		if (!header.__n15bbe7e6a80183c693f0ac40().HasValue)
		{
			// Only fields still null are filled, so values set on the header beforehand take
			// precedence over the options.
			header.fom(options.wsu());
		}

		if (!header.__nbe79f4c1a5e94453906bfd34().HasValue)
		{
			// The options value wins; only when it is null does the pixel type choose, e.g.
			// Gray16Value gives Grayscale.
			header.fok(options.wsq() ?? GetDefaultColorType<TPixel>());
		}

		if (!header.__n792cc5e5b893344d5ac11958().HasValue)
		{
			header.foj(options.wso() ?? GetDefaultBitDepth<TPixel>());
		}

		// Define default filter type.
		if (header.__nb91a7b3528237c0145519c3a() == null)
		{
			// Palette images get no filter; every other color type gets Paeth.
			header.fol(header.__nbe79f4c1a5e94453906bfd34() == PixelColorType.Palette ?
				PngFilterType.None :
				PngFilterType.Paeth);
		}

		// Assign compatible bit depth.
		byte v = (byte)header.__n792cc5e5b893344d5ac11958().Value;

		// The allowed table is indexed by color type; a depth missing from that type's entry falls
		// back to Bit8 here instead of failing later.
		if (Array.IndexOf(StringCatalog.AllowedBitDepthsByColorType[header.__nbe79f4c1a5e94453906bfd34().Value], v) == -1)
		{
			header.foj(PngBitDepth.Bit8);
		}

		// Assign initial compression level based on encoder parameter.
		if (header.__nc4343c26f37d3c20d4b007e9() == null)
		{
			header.foo(options.wss());
		}

		use16Bit = header.__n792cc5e5b893344d5ac11958() == PngBitDepth.Bit16;
		// e.g. Rgb at 16 bits gives 6 bytes, and RgbWithAlpha at 8 bits gives 4.
		bytesPerPixel = GetBytesPerPixel(header.__nbe79f4c1a5e94453906bfd34(), use16Bit);

		if (header.__nff7e46a556f669742ddde9ed())
		{
			// Exclude metadata and other to reduce the overhead.
			header.fop(PngChunkExclusion.ExcludeAll);
		}
	}

	public static byte ResolveBitDepth<TPixel>(bt header, con<TPixel> palette) where TPixel : unmanaged, IElement<TPixel>
	{
		byte result;

		if (header.__nbe79f4c1a5e94453906bfd34() == PixelColorType.Palette)
		{
			// The bits needed for the palette length, passed through aglg with bounds 1 and 8, set
			// a floor on the depth.
			byte minimumBitDepth = (byte)MathUtils.aglg(ColorMath.BitsNeeded(palette.aayy().Length), 1, 8);
			byte v = Math.Max((byte)header.__n792cc5e5b893344d5ac11958().Value, minimumBitDepth);

			// PNG palette images allow only 1, 2, 4 or 8 bits, so 3 becomes 4 and 5–7 become 8;
			// e.g. header depth 2 with a floor of 5 yields 8.
			if (v == 3)
			{
				v = 4;
			}
			else if (v is >= 5 and <= 7)
			{
				v = 8;
			}

			result = v;
		}
		else
		{
			// Non-palette types keep the header depth unchanged.
			result = (byte)header.__n792cc5e5b893344d5ac11958().Value;
		}

		if (Array.IndexOf(StringCatalog.AllowedBitDepthsByColorType[header.__nbe79f4c1a5e94453906bfd34().Value], result) == -1)
		{
			// Reached as well for a non-palette depth that the table rejects.
			throw new NotSupportedException(StringResources.GetString(1104324442));
		}

		return result;
	}

	/// <summary>
	/// The default arm covers RgbWithAlpha and a null color type.
	/// </summary>
	private static int GetBytesPerPixel(PixelColorType? colorType, bool use16Bit) => colorType switch
	{
		PixelColorType.Grayscale => use16Bit ? 2 : 1,
		PixelColorType.GrayscaleWithAlpha => use16Bit ? 4 : 2,
		PixelColorType.Palette => 1,
		PixelColorType.Rgb => use16Bit ? 6 : 3,
		_ => use16Bit ? 8 : 4
	};

	/// <summary>
	/// Types not listed default to RgbWithAlpha.
	/// </summary>
	private static PixelColorType GetDefaultColorType<TPixel>() where TPixel : unmanaged, IElement<TPixel> => typeof(TPixel) switch
	{
		var x when x == typeof(abq) => PixelColorType.GrayscaleWithAlpha,
		var x when x == typeof(awy) => PixelColorType.RgbWithAlpha,
		var x when x == typeof(cxz) => PixelColorType.Rgb,
		var x when x == typeof(doo) => PixelColorType.RgbWithAlpha,
		var x when x == typeof(PixelValueB) => PixelColorType.Grayscale,
		var x when x == typeof(Gray16Value) => PixelColorType.Grayscale,
		var x when x == typeof(tt) => PixelColorType.GrayscaleWithAlpha,
		var x when x == typeof(apf) => PixelColorType.GrayscaleWithAlpha,
		var x when x == typeof(PixelValueA) => PixelColorType.Rgb,
		var x when x == typeof(PixelColor2) => PixelColorType.RgbWithAlpha,
		var x when x == typeof(apw) => PixelColorType.Rgb,
		var x when x == typeof(Rgba16Value) => PixelColorType.RgbWithAlpha,
		var x when x == typeof(dr) => PixelColorType.RgbWithAlpha,
		_ => PixelColorType.RgbWithAlpha
	};

	/// <summary>
	/// Five of the listed types get Bit16; unlisted types get Bit8.
	/// </summary>
	private static PngBitDepth GetDefaultBitDepth<TPixel>() where TPixel : unmanaged, IElement<TPixel> => typeof(TPixel) switch
	{
		var x when x == typeof(abq) => PngBitDepth.Bit8,
		var x when x == typeof(awy) => PngBitDepth.Bit8,
		var x when x == typeof(cxz) => PngBitDepth.Bit8,
		var x when x == typeof(doo) => PngBitDepth.Bit8,
		var x when x == typeof(PixelValueB) => PngBitDepth.Bit8,
		var x when x == typeof(Gray16Value) => PngBitDepth.Bit16,
		var x when x == typeof(tt) => PngBitDepth.Bit8,
		var x when x == typeof(apf) => PngBitDepth.Bit16,
		var x when x == typeof(PixelValueA) => PngBitDepth.Bit8,
		var x when x == typeof(PixelColor2) => PngBitDepth.Bit8,
		var x when x == typeof(apw) => PngBitDepth.Bit16,
		var x when x == typeof(Rgba16Value) => PngBitDepth.Bit16,
		var x when x == typeof(dr) => PngBitDepth.Bit16,
		_ => PngBitDepth.Bit8
	};
}
