using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

/// <summary>
/// Represents a transformation which converts pixel row from one pixel format to another.
/// </summary>
internal abstract class PixelConverter
{
	/// <summary>
	/// Applies the transformation to the specified image region in place.
	/// </summary>
	/// <param name="buffer">The buffer whose pixels should be converted.</param>
	/// <param name="offset">Zero-based byte offset of the first pixel that should be converted.</param>
	/// <param name="width">Number of buffer pixels in scan-line that should be converted.</param>
	/// <param name="height">Number of buffer scan-lines that should be converted.</param>
	public abstract void Convert(byte[] buffer, int offset, int width, int height);


	protected PixelConverter() { }


	/// <summary>
	/// Represents the transformation which expands each packed 1-bit pixel into 8-bit value 0 or 255.
	/// </summary>
	public static readonly PixelConverter BlackWhiteToGray8 = new BlackWhiteToGray8Converter();

	/// <summary>
	/// Represents the transformation which expands each packed 2-bit pixel into 4-bit value multiplying it by 5.
	/// </summary>
	public static readonly PixelConverter Gray2ToGray4 = new Gray2ToGray4Converter();

	/// <summary>
	/// Represents the transformation which expands each packed 2-bit pixel into 8-bit value multiplying it by 85.
	/// </summary>
	public static readonly PixelConverter Gray2ToGray8 = new Gray2ToGray8Converter();

	/// <summary>
	/// Represents the transformation which expands each packed 4-bit pixel into 8-bit value multiplying it by 17.
	/// </summary>
	public static readonly PixelConverter Gray4ToGray8 = new Gray4ToGray8Converter();

	/// <summary>
	/// Represents the transformation which converts 8-bit value into 0 or 1.
	/// </summary>
	public static readonly PixelConverter Gray8ToBlackWhite = new ToBlackWhiteConverter();

	/// <summary>
	/// Represents the transformation which keeps the two most significant bits of each 8-bit value.
	/// </summary>
	public static readonly PixelConverter Gray8ToGray2 = new Gray8ToGray2Converter();

	/// <summary>
	/// Represents the transformation which keeps the four most significant bits of each 8-bit value.
	/// </summary>
	public static readonly PixelConverter Gray8ToGray4 = new Gray8ToGray4Converter();

	/// <summary>
	/// Represents the transformation which converts each 8-bit value into equivalent 16-bit value.
	/// </summary>
	public static readonly PixelConverter Gray8ToGray16 = new Gray8ToGray16Converter();

	/// <summary>
	/// Represents the transformation which converts each 8-bit value into equivalent RGB triple.
	/// </summary>
	public static readonly PixelConverter Gray8ToRgb24 = new Gray8ToRgb24Converter();

	/// <summary>
	/// Represents the transformation which converts each 8-bit value into equivalent opaque BGRA quad.
	/// </summary>
	public static readonly PixelConverter Gray8ToBgra32 = new Gray8ToBgra32Converter();

	/// <summary>
	/// Represents the transformation which interleaves 8-bit values with the alpha bytes stored after them.
	/// </summary>
	public static readonly PixelConverter Rgb24ToGray8 = new Rgb24ToGray8Converter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit value into its most significant byte.
	/// </summary>
	public static readonly PixelConverter Gray16ToGray8 = new Gray16ToGray8Converter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit value into equivalent 16-bit RGB pixel.
	/// </summary>
	public static readonly PixelConverter Gray16ToRgb48 = new Gray16ToRgb48Converter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit value into equivalent opaque RGBA quad.
	/// </summary>
	public static readonly PixelConverter Gray16ToRgba64 = new Gray16ToRgba64Converter();

	/// <summary>
	/// Represents the transformation which interleaves 16-bit values with the 16-bit alpha values stored after them.
	/// </summary>
	public static readonly PixelConverter Gray16ExpandConverter = new Gray16ExpandConverter2();

	/// <summary>
	/// Represents the transformation which expands each 1-bit coded into 8-bit value of 0 or 1.
	/// </summary>
	public static readonly PixelConverter Indexed1ToIndexed8 = new Indexed1ToIndexed8Converter();

	/// <summary>
	/// Represents the transformation which converts each 1-bit index to an item from a colors list.
	/// </summary>
	public static readonly PixelConverter Indexed1ToBgra32 = new Indexed1PaletteConverter();

	/// <summary>
	/// Represents the transformation which expands each 2-bit coded into 4-bit value between 0 and 3.
	/// </summary>
	public static readonly PixelConverter Indexed2ToIndexed4 = new Indexed2ToIndexed4Converter();

	/// <summary>
	/// Represents the transformation which expands each 2-bit coded into 8-bit value between 0 and 3.
	/// </summary>
	public static readonly PixelConverter Indexed2ToIndexed8 = new Indexed2ToIndexed8Converter();

	/// <summary>
	/// Represents the transformation which converts each 2-bit index to an item from a colors list.
	/// </summary>
	public static readonly PixelConverter Indexed2ToBgra32 = new Indexed2PaletteConverter();

	/// <summary>
	/// Represents the transformation which expands each 4-bit coded into 8-bit value between 0 and 15.
	/// </summary>
	public static readonly PixelConverter Indexed4ToIndexed8 = new Indexed4ToIndexed8Converter();

	/// <summary>
	/// Represents the transformation which converts each 4-bit index to an item from a colors list.
	/// </summary>
	public static readonly PixelConverter Indexed4ToBgra32 = new Indexed4PaletteConverter();

	/// <summary>
	/// Represents the transformation which converts each 8-bit index to an item from a colors list.
	/// </summary>
	public static readonly PixelConverter Indexed8ToBgra32 = new Indexed8PaletteConverter();

	/// <summary>
	/// Represents the transformation which converts each 24-bit pixel into equivalent opaque 32-bit quad.
	/// </summary>
	public static readonly PixelConverter Rgb24ToBgra32Opaque = new Rgb24ToBgra32OpaqueConverter();

	/// <summary>
	/// Represents the transformation which converts each 8-bit channel into equivalent 16-bit channel.
	/// </summary>
	public static readonly PixelConverter Rgb24ToRgb48 = new Rgb24ToRgb48Converter();

	/// <summary>
	/// Represents the transformation which converts each BGRA quad into grayscale 8-bit value.
	/// </summary>
	public static readonly PixelConverter Bgra32ToGray8 = new Bgra32ToGray8Converter();

	/// <summary>
	/// Represents the transformation which converts each BGRA quad into equivalent BGR pixel.
	/// </summary>
	public static readonly PixelConverter Bgra32ToRgb24 = new Bgra32ToRgb24Converter();

	/// <summary>
	/// Represents the transformation which converts each BGRA quad into BGR pixel and stores the alpha bytes after them.
	/// </summary>
	public static readonly PixelConverter Bgra32ToRgb24WithAlpha = new Bgra32ToRgb24WithAlphaConverter();

	/// <summary>
	/// Represents the transformation which joins BGR pixels with the alpha bytes stored after them.
	/// </summary>
	public static readonly PixelConverter Rgb24ToBgra32 = new Rgb24ToBgra32Converter();

	/// <summary>
	/// Represents the transformation which pre-multiplies each BGR pixel with 8-bit alpha.
	/// </summary>
	public static readonly PixelConverter Bgra32Premultiply = new PremultiplyConverter();

	/// <summary>
	/// Represents the transformation which converts each 8-bit channel quad into equivalent 16-bit channel quad.
	/// </summary>
	public static readonly PixelConverter Bgra32ToRgba64 = new Bgra32ToRgba64Converter();

	/// <summary>
	/// Represents the transformation which converts each RGBA quad into equivalent CMYK quad.
	/// </summary>
	public static readonly PixelConverter BgraToCmyk = new BgraToCmykConverter();

	/// <summary>
	/// Represents the transformation which converts each pre-multiplied BGRA quad into equivalent BGRA quad.
	/// </summary>
	public static readonly PixelConverter Pbgra32ToBgra32 = new Bgra32UnpremultiplyConverter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit channel into equivalent 8-bit channel.
	/// </summary>
	public static readonly PixelConverter Rgb48ToRgb24 = new Rgb48ToRgb24Converter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit RGB pixel into equivalent opaque RGBA quad.
	/// </summary>
	public static readonly PixelConverter Rgb48ToRgba64 = new Rgba64OpaqueConverter();

	/// <summary>
	/// Represents the transformation which converts each RGBA quad into equivalent 16-bit value.
	/// </summary>
	public static readonly PixelConverter Rgba64ToGray16 = new Rgba64ToGray16Converter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit channel quad into equivalent 8-bit channel quad.
	/// </summary>
	public static readonly PixelConverter Rgba64ToBgra32 = new Rgba64ToBgra32Converter();

	/// <summary>
	/// Represents the transformation which converts each RGBA quad into equivalent RGB pixel.
	/// </summary>
	public static readonly PixelConverter Rgba64ToRgb48 = new Rgb48PassThroughConverter();

	/// <summary>
	/// Represents the transformation which converts each RGBA quad into RGB pixel and stores the alpha values after them.
	/// </summary>
	public static readonly PixelConverter Rgba64ToRgb48Stride = new Rgba64ToRgb48Converter();

	/// <summary>
	/// Represents the transformation which joins RGB pixels with the alpha values stored after them.
	/// </summary>
	public static readonly PixelConverter Rgb48ToRgba64Widen = new Rgb48ToRgba64Converter();

	/// <summary>
	/// Represents the transformation which converts each RGBA quad into equivalent pre-multiplied RGBA quad.
	/// </summary>
	public static readonly PixelConverter Rgba64Premultiply = new Rgba64PremultiplyConverter();

	/// <summary>
	/// Represents the transformation which converts each pre-multiplied RGBA quad into equivalent RGBA quad.
	/// </summary>
	public static readonly PixelConverter Prgba64Unpremultiply = new Prgba64UnpremultiplyConverter();

	/// <summary>
	/// Represents the transformation which adapts each color quad into opaque color.
	/// </summary>
	public static readonly PixelConverter Bgra32ColorAdaptation = new Bgra32ColorAdaptationConverter();

	/// <summary>
	/// Represents the transformation which swaps the first and the third byte of each 24-bit pixel.
	/// </summary>
	public static readonly PixelConverter Rgb24Swap = new Rgb24SwapConverter();

	/// <summary>
	/// Represents the transformation which swaps the red and the blue byte of each 32-bit quad.
	/// </summary>
	public static readonly PixelConverter Bgra32RedBlueSwap = new BgraRedBlueSwapConverter();

	/// <summary>
	/// Represents the transformation which swaps the first and the third channel of each 48-bit pixel.
	/// </summary>
	public static readonly PixelConverter Rgb48ChannelSwap = new Rgb48ChannelSwapConverter();

	/// <summary>
	/// Represents the transformation which swaps the first and the third channel of each 64-bit quad.
	/// </summary>
	public static readonly PixelConverter Rgba64ChannelSwap = new Rgba64ChannelSwapConverter();

	/// <summary>
	/// Represents the transformation which encodes each linear 16-bit value to sRGB.
	/// </summary>
	public static readonly PixelConverter Gray16LinearToSrgb = new Gray16LinearToSrgbConverter();

	/// <summary>
	/// Represents the transformation which decodes each sRGB 16-bit value to linear.
	/// </summary>
	public static readonly PixelConverter Gray16SrgbToLinear = new Gray16SrgbToLinearConverter();

	/// <summary>
	/// Represents the transformation which encodes each linear 16-bit channel of an RGB pixel to sRGB.
	/// </summary>
	public static readonly PixelConverter Rgb48LinearToSrgb = new Rgb48LinearToSrgbConverter();

	/// <summary>
	/// Represents the transformation which decodes each sRGB 16-bit channel of an RGB pixel to linear.
	/// </summary>
	public static readonly PixelConverter Rgb48SrgbToLinear = new Rgb48SrgbToLinearConverter();

	/// <summary>
	/// Represents the transformation which encodes each linear 16-bit color channel of an RGBA quad to sRGB.
	/// </summary>
	public static readonly PixelConverter Rgba64LinearToSrgb = new Rgba64LinearToSrgbConverter();

	/// <summary>
	/// Represents the transformation which decodes each sRGB 16-bit color channel of an RGBA quad to linear.
	/// </summary>
	public static readonly PixelConverter Rgba64SrgbToLinear = new Rgba64SrgbToLinearConverter();

	/// <summary>
	/// Represents the transformation which converts each gray-alpha pair into equivalent BGRA quad.
	/// </summary>
	public static readonly PixelConverter Gray16ToBgra32 = new Gray16ToBgra32Converter();

	/// <summary>
	/// Represents the transformation which converts each BGRA quad into gray-alpha pair.
	/// </summary>
	public static readonly PixelConverter Bgra32ToGray8Alpha = new Bgra32ToGray8AlphaConverter();

	/// <summary>
	/// Represents the transformation which converts each 16-bit gray-alpha pair into equivalent RGBA quad.
	/// </summary>
	public static readonly PixelConverter Rgba64Expand = new Rgba64ExpandConverter();

	/// <summary>
	/// Represents the transformation which converts each RGBA quad into 16-bit gray-alpha pair.
	/// </summary>
	public static readonly PixelConverter Rgba64ToGray16Luma = new Rgba64ToGray16LumaConverter();

	/// <summary>
	/// Represents the transformation which swaps the bytes of each 16-bit value.
	/// </summary>
	public static readonly PixelConverter Gray16ByteSwap = new Gray16ByteSwapConverter();

	/// <summary>
	/// Represents the transformation which swaps the bytes of each 16-bit pair in a 32-bit quad.
	/// </summary>
	public static readonly PixelConverter Bgra32ByteSwap = new Bgra32ByteSwapConverter();

	/// <summary>
	/// Represents the transformation which swaps the bytes of each 16-bit channel in a 48-bit pixel.
	/// </summary>
	public static readonly PixelConverter Rgb48ByteSwap = new Rgb48ByteSwapConverter();

	/// <summary>
	/// Represents the transformation which swaps the bytes of each 16-bit channel in a 64-bit quad.
	/// </summary>
	public static readonly PixelConverter Rgba64ByteSwap = new Rgba64ByteSwapConverter();


	/// <summary>
	/// Gets the dictionary of conversions, used by the <see cref="Invert"/> method.
	/// </summary>
	public static readonly Dictionary<PixelConverter, PixelConverter> InverseConverters = new Dictionary<PixelConverter, PixelConverter>
	{
		[BlackWhiteToGray8] = Gray8ToBlackWhite,
		[Gray2ToGray4] = Combine(Gray4ToGray8, Gray8ToGray2),
		[Gray2ToGray8] = Gray8ToGray2,
		[Gray4ToGray8] = Gray8ToGray4,
		[Gray8ToBlackWhite] = BlackWhiteToGray8,
		[Gray8ToGray2] = Gray2ToGray8,
		[Gray8ToGray4] = Gray4ToGray8,
		[Gray8ToGray16] = Gray16ToGray8,
		[Gray8ToRgb24] = Combine(Rgb24Swap, Rgb24ToBgra32Opaque, Bgra32ToGray8),
		[Gray8ToBgra32] = Bgra32ToGray8,
		[Rgb24ToGray8] = Combine(Gray16ToBgra32, Bgra32ToGray8Alpha),
		[Gray16ToGray8] = Gray8ToGray16,
		[Gray16ToRgb48] = Combine(Rgb48ToRgba64, Rgba64ToGray16),
		[Gray16ToRgba64] = Rgba64ToGray16,
		[Rgb24ToBgra32Opaque] = Bgra32ToRgb24,
		[Rgb24ToRgb48] = Rgb48ToRgb24,
		[Bgra32ToRgba64] = Rgba64ToBgra32,
		[Rgb48ToRgb24] = Rgb24ToRgb48,
		[Rgba64ToBgra32] = Bgra32ToRgba64,
		[Rgba64Premultiply] = Prgba64Unpremultiply,
		[Prgba64Unpremultiply] = Rgba64Premultiply,
		[Rgb24Swap] = Rgb24Swap,
		[Bgra32RedBlueSwap] = Bgra32RedBlueSwap
	};

	/// <summary>
	/// Direct and prebuilt multi-step routes. GetConverter falls back to a route through Gray8,
	/// Rgba64 or Bgra32 for pairs not listed here, and both halves of that route must appear here.
	/// </summary>
	private static readonly Dictionary<ConversionKey, PixelConverter> Conversions = new Dictionary<ConversionKey, PixelConverter>
	{
		{ new ConversionKey(PixelFormat2.BlackWhite, PixelFormat2.Gray8), BlackWhiteToGray8 },
		{ new ConversionKey(PixelFormat2.BlackWhite, PixelFormat2.Bgra32), Combine(BlackWhiteToGray8, Gray8ToBgra32) },
		{ new ConversionKey(PixelFormat2.Gray2, PixelFormat2.Gray4), Gray2ToGray4 },
		{ new ConversionKey(PixelFormat2.Gray2, PixelFormat2.Gray8), Gray2ToGray8 },
		{ new ConversionKey(PixelFormat2.Gray2, PixelFormat2.Bgra32), Combine(Gray2ToGray8, Gray8ToBgra32) },
		{ new ConversionKey(PixelFormat2.Gray4, PixelFormat2.Gray8), Gray4ToGray8 },
		{ new ConversionKey(PixelFormat2.Gray4, PixelFormat2.Bgra32), Combine(Gray4ToGray8, Gray8ToBgra32) },
		{ new ConversionKey(PixelFormat2.Gray8, PixelFormat2.BlackWhite), Gray8ToBlackWhite },
		{ new ConversionKey(PixelFormat2.Gray8, PixelFormat2.Gray2), Gray8ToGray2 },
		{ new ConversionKey(PixelFormat2.Gray8, PixelFormat2.Gray4), Gray8ToGray4 },
		{ new ConversionKey(PixelFormat2.Gray8, PixelFormat2.Gray16), Gray8ToGray16 },
		{ new ConversionKey(PixelFormat2.Gray8, PixelFormat2.Bgra32), Gray8ToBgra32 },
		{ new ConversionKey(PixelFormat2.Gray16, PixelFormat2.Gray8), Gray16ToGray8 },
		{ new ConversionKey(PixelFormat2.Gray16, PixelFormat2.Bgra32), Combine(Gray16ToGray8, Gray8ToBgra32) },
		{ new ConversionKey(PixelFormat2.Gray16, PixelFormat2.Rgba64), Gray16ToRgba64 },
		{ new ConversionKey(PixelFormat2.Indexed1, PixelFormat2.Indexed8), Indexed1ToIndexed8 },
		{ new ConversionKey(PixelFormat2.Indexed1, PixelFormat2.Bgra32), Indexed1ToBgra32 },
		{ new ConversionKey(PixelFormat2.Indexed2, PixelFormat2.Indexed4), Indexed2ToIndexed4 },
		{ new ConversionKey(PixelFormat2.Indexed2, PixelFormat2.Indexed8), Indexed2ToIndexed8 },
		{ new ConversionKey(PixelFormat2.Indexed2, PixelFormat2.Bgra32), Indexed2ToBgra32 },
		{ new ConversionKey(PixelFormat2.Indexed4, PixelFormat2.Indexed8), Indexed4ToIndexed8 },
		{ new ConversionKey(PixelFormat2.Indexed4, PixelFormat2.Bgra32), Indexed4ToBgra32 },
		{ new ConversionKey(PixelFormat2.Indexed8, PixelFormat2.Bgra32), Indexed8ToBgra32 },
		{ new ConversionKey(PixelFormat2.Rgb24, PixelFormat2.Bgra32), Combine(Rgb24Swap, Rgb24ToBgra32Opaque) },
		{ new ConversionKey(PixelFormat2.Rgb24, PixelFormat2.Rgb48), Rgb24ToRgb48 },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.BlackWhite), Combine(Bgra32ToGray8, Gray8ToBlackWhite) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Gray2), Combine(Bgra32ToGray8, Gray8ToGray2) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Gray4), Combine(Bgra32ToGray8, Gray8ToGray4) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Gray8), Bgra32ToGray8 },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Rgb24), Combine(Bgra32ToRgb24, Rgb24Swap) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Pbgra32), Bgra32Premultiply },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Rgb48), Combine(Bgra32ToRgb24, Rgb24Swap, Rgb24ToRgb48) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Rgba64), Combine(Bgra32RedBlueSwap, Bgra32ToRgba64) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Prgba64), Combine(Bgra32RedBlueSwap, Bgra32ToRgba64, Rgba64Premultiply) },
		{ new ConversionKey(PixelFormat2.Bgra32, PixelFormat2.Cmyk32), Combine(Bgra32RedBlueSwap, BgraToCmyk) },
		{ new ConversionKey(PixelFormat2.Pbgra32, PixelFormat2.Rgb24), Combine(Pbgra32ToBgra32, Bgra32ToRgb24, Rgb24Swap) },
		{ new ConversionKey(PixelFormat2.Pbgra32, PixelFormat2.Bgra32), Pbgra32ToBgra32 },
		{ new ConversionKey(PixelFormat2.Pbgra32, PixelFormat2.Rgba64), Combine(Pbgra32ToBgra32, Bgra32RedBlueSwap, Bgra32ToRgba64) },
		{ new ConversionKey(PixelFormat2.Rgb48, PixelFormat2.Rgb24), Rgb48ToRgb24 },
		{ new ConversionKey(PixelFormat2.Rgb48, PixelFormat2.Bgra32), Combine(Rgb48ToRgb24, Rgb24Swap, Rgb24ToBgra32Opaque) },
		{ new ConversionKey(PixelFormat2.Rgb48, PixelFormat2.Rgba64), Rgb48ToRgba64 },
		{ new ConversionKey(PixelFormat2.Rgba64, PixelFormat2.Gray16), Rgba64ToGray16 },
		{ new ConversionKey(PixelFormat2.Rgba64, PixelFormat2.Rgb24), Combine(Rgba64ToRgb48, Rgb48ToRgb24) },
		{ new ConversionKey(PixelFormat2.Rgba64, PixelFormat2.Bgra32), Combine(Rgba64ToBgra32, Bgra32RedBlueSwap) },
		{ new ConversionKey(PixelFormat2.Rgba64, PixelFormat2.Rgb48), Rgba64ToRgb48 },
		{ new ConversionKey(PixelFormat2.Rgba64, PixelFormat2.Prgba64), Rgba64Premultiply },
		{ new ConversionKey(PixelFormat2.Prgba64, PixelFormat2.Rgb24), Combine(Prgba64Unpremultiply, Rgba64ToRgb48, Rgb48ToRgb24) },
		{ new ConversionKey(PixelFormat2.Prgba64, PixelFormat2.Bgra32), Combine(Prgba64Unpremultiply, Rgba64ToBgra32, Bgra32RedBlueSwap) },
		{ new ConversionKey(PixelFormat2.Prgba64, PixelFormat2.Pbgra32), Combine(Rgba64ToBgra32, Bgra32RedBlueSwap) },
		{ new ConversionKey(PixelFormat2.Prgba64, PixelFormat2.Rgb48), Combine(Prgba64Unpremultiply, Rgba64ToRgb48) },
		{ new ConversionKey(PixelFormat2.Prgba64, PixelFormat2.Rgba64), Prgba64Unpremultiply },
		{ new ConversionKey(PixelFormat2.Cmyk32, PixelFormat2.Bgra32), Combine(Bgra32ColorAdaptation, Bgra32RedBlueSwap) }
	};


	#region Methods

	/// <summary>
	/// Gets the pixel format produced by the transformation.
	/// </summary>
	public virtual PixelFormat2 OutputFormat => PixelFormat2.Default;

	/// <summary>
	/// Creates the transformation which replaces the color of fully transparent pixels.
	/// </summary>
	public static PixelConverter CreateColorKey(PixelFormat2 format, byte red, byte green, byte blue)
	{
		// A color key only applies to 32-bit layouts with alpha in the fourth byte. Every other
		// format gets null, which Combine then skips.
		ColorKeyConverter converter;
		if (format == PixelFormat2.Bgra32 || format == PixelFormat2.Pbgra32)
			converter = new ColorKeyConverter(red, green, blue);
		else
			converter = null;
		return converter;
	}

	/// <summary>
	/// Gets the transformation from the source to the target pixel format, or <c>null</c> when none is needed.
	/// </summary>
	public static PixelConverter GetConverter(PixelFormat2 source, PixelFormat2 target)
	{
		// No conversion is needed when the target is unset or matches the source, so callers must
		// treat a null result as "leave the buffer as it is".
		if (target == default || target == source)
			return null;

		// A direct or prebuilt chained entry always wins over the routes through an intermediate
		// format below.
		if (Conversions.TryGetValue(new ConversionKey(source, target), out var converter))
			return converter;

		// Convert through an intermediate format.
		if (ImageMath.amom(source) == default && ImageMath.amom(target) == default)
			return Combine(Conversions[new ConversionKey(source, PixelFormat2.Gray8)], Conversions[new ConversionKey(PixelFormat2.Gray8, target)]);

		// When both formats pass the amoq test the route goes through Rgba64, which keeps 16 bits
		// per channel. Both halves must exist in Conversions, or the indexer throws
		// KeyNotFoundException.
		if (ImageMath.amoq(source) && ImageMath.amoq(target))
			return Combine(Conversions[new ConversionKey(source, PixelFormat2.Rgba64)], Conversions[new ConversionKey(PixelFormat2.Rgba64, target)]);

		// Last resort is a route through Bgra32. A missing source-to-Bgra32 or Bgra32-to-target
		// entry throws KeyNotFoundException rather than returning null.
		return Combine(Conversions[new ConversionKey(source, PixelFormat2.Bgra32)], Conversions[new ConversionKey(PixelFormat2.Bgra32, target)]);
	}

	/// <summary>
	/// Null steps are skipped. With no non-null step the result is null, with one step it is that
	/// step itself, and only two or more steps make a ConverterChain.
	/// </summary>
	public static PixelConverter Combine(PixelConverter first, PixelConverter second)
	{
		PixelConverter single = null;
		List<PixelConverter> chain = null;
		Append(first, ref single, ref chain);
		Append(second, ref single, ref chain);
		if (chain == null)
			return single;
		return new ConverterChain(chain.ToArray());
	}

	/// <summary>
	/// Same rules as the two-step overload, with the steps run in argument order.
	/// </summary>
	public static PixelConverter Combine(PixelConverter first, PixelConverter second, PixelConverter third)
	{
		PixelConverter single = null;
		List<PixelConverter> chain = null;
		Append(first, ref single, ref chain);
		Append(second, ref single, ref chain);
		Append(third, ref single, ref chain);
		if (chain == null)
			return single;
		return new ConverterChain(chain.ToArray());
	}

	/// <summary>
	/// A null array or an array of only nulls yields null. Order is kept, so the first element runs
	/// first on the buffer.
	/// </summary>
	public static PixelConverter Combine(PixelConverter[] converters)
	{
		PixelConverter single = null;
		List<PixelConverter> chain = null;
		if (converters != null)
		{
			for (int i = 0; i < converters.Length; i++)
				Append(converters[i], ref single, ref chain);
		}
		if (chain == null)
			return single;
		return new ConverterChain(chain.ToArray());
	}

	/// <summary>
	/// Gets the transformation which reverses this one, or <c>null</c> if there is none.
	/// </summary>
	public virtual PixelConverter Invert()
	{
		// Only entries listed in InverseConverters have an inverse. Several listed inverses are
		// lossy: Gray8ToGray2 then Gray2ToGray8 turns 200 into 3 and then 255, not 200.
		if (InverseConverters.TryGetValue(this, out var inverse))
			return inverse;
		return null;
	}

	/// <summary>
	/// Builds the step list lazily. The list is only created once a second non-null step arrives,
	/// so a single step never pays for a chain.
	/// </summary>
	private static void Append(PixelConverter converter, ref PixelConverter single, ref List<PixelConverter> chain)
	{
		if (converter == null)
			return;

		if (single == null)
		{
			single = converter;
			return;
		}

		if (chain == null)
		{
			chain = new List<PixelConverter>(2) { single, converter };
			return;
		}

		chain.Add(converter);
	}

	/// <summary>
	/// Gets the byte offset within a scan-line of the specified pixel and the position of its last bit in that byte.
	/// </summary>
	internal static int ComputeBitOffset(int bitsPerPixel, int pixelIndex, out int bitOffset)
	{
		// Index of the last bit of the pixel.
		bitOffset = (pixelIndex + 1) * bitsPerPixel - 1;
		// bitOffset holds the last bit index counted from the start of the row, with bits numbered
		// from the most significant bit of each byte. For 2 bits per pixel and pixel 5 the last
		// bit is 11, so the byte is 1 and the shift is 7 - 3 = 4, which puts the pixel in bits
		// 5..4 of byte 1.
		int byteOffset = bitOffset / 8;
		// The returned shift is the distance of the pixel's lowest bit from bit 0. The packed
		// readers and writers are handed this value as their starting bit position.
		bitOffset = 7 - bitOffset % 8;
		return byteOffset;
	}

	/// <summary>
	/// Converters that need a stride other than bits per pixel times width override GetStride
	/// instead. Calling GetStride on one that overrides neither throws NotSupportedException.
	/// </summary>
	protected virtual int GetBitsPerPixel() => throw new NotSupportedException();

	/// <summary>
	/// Gets the number of bytes a scan-line of the specified width needs during the transformation.
	/// </summary>
	public virtual int GetStride(int width) => ImageMath.amor(GetBitsPerPixel(), width);

	/// <summary>
	/// Gets the transformation which uses the specified colors list.
	/// </summary>
	public virtual PixelConverter WithPalette(PaletteEntry[] palette) => this;

	/// <summary>
	/// Drops the enclosing type prefix up to '+' and strips a fixed nine-character suffix when the
	/// name ends with the resource string, so chains print short step names.
	/// </summary>
	public override string ToString()
	{
		string name = base.ToString();
		int index = name.IndexOf('+');
		if (index >= 0)
			name = name.Substring(index + 1);
		if (name.EndsWith(StringResources.GetString(1104348608), StringComparison.Ordinal))
			name = name.Substring(0, name.Length - 9);
		return name;
	}

	/// <summary>
	/// The input is a 16-bit linear value. Values at or below 0 give 0 and values at or above 1
	/// give 65535. The exponent 0.41666… is 1/2.4. Example: 32768 (about 0.5) encodes to about
	/// 0.7354, which is 48194.
	/// </summary>
	private static int LinearToSrgb(int value)
	{
		float linear = value / 65535f;
		if (!(linear > 0d))
			return 0;
		// Below this threshold the curve is the linear segment with slope 12.92. Above it the
		// power segment applies.
		if (linear <= 0.0031308)
			return (ushort)(65535f * linear * 12.92f + 0.5f);
		if (linear < 1d)
			return (ushort)(65535f * (1.055f * (float)Math.Pow(linear, 0.4166666666666667) - 0.055f) + 0.5f);
		return 65535;
	}

	/// <summary>
	/// Inverse of LinearToSrgb on 16-bit values, with 0.04045 as the breakpoint. Example: 32768
	/// (about 0.5) decodes to ((0.5 + 0.055) / 1.055)^2.4, about 0.2141, which is 14031.
	/// </summary>
	private static int SrgbToLinear(int value)
	{
		float srgb = value / 65535f;
		if (!(srgb > 0d))
			return 0;
		if (srgb <= 0.04045)
			return (ushort)(65535f * (srgb / 12.92f) + 0.5f);
		if (srgb < 1f)
			return (ushort)(65535f * (float)Math.Pow((srgb + 0.055) / 1.055, 2.4) + 0.5f);
		return 65535;
	}

	/// <summary>
	/// Dictionary key for a (source, target) pair. Equality and hash use both formats, so the pair
	/// is ordered and A→B differs from B→A.
	/// </summary>
	private readonly struct ConversionKey : IEquatable<ConversionKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PixelFormat2 sourceFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PixelFormat2 destinationFormat;

		internal ConversionKey(PixelFormat2 sourceFormat, PixelFormat2 destinationFormat)
		{
			this.sourceFormat = sourceFormat;
			this.destinationFormat = destinationFormat;
		}



		public override bool Equals(object obj) => obj is ConversionKey other && Equals(other);

		public bool Equals(ConversionKey other) => (sourceFormat == other.sourceFormat) && (destinationFormat == other.destinationFormat);

		public override int GetHashCode() => HashCode.Combine((int)sourceFormat, (int)destinationFormat);

		public override string ToString()
		{
			return sourceFormat.ToString() + StringResources.GetString(1104349498) + destinationFormat.ToString();
		}
	}
	#endregion





	#region ToBlackWhiteConverter

	/// <summary>
	/// Packs 8-bit gray into 1 bit per pixel in place. Writing forwards is possible because the
	/// packed output never overtakes the 8-bit input it reads.
	/// </summary>
	private sealed class ToBlackWhiteConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.BlackWhite;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Iterate the index of a source pixel.
			int srcPixel = offset;

			var writer = new BitCursor(buffer, offset, 7);

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Rounds to the nearer end: 128 gives 128/255 + 0.5 ≈ 1.002, so 1, while 127
					// gives ≈ 0.998, so 0.
					writer.Bit = (int)(buffer[srcPixel] / 255d + 0.5);
					srcPixel++;
					writer.AdvanceBit();
				}

				// Called once per row, so each output row is finished separately and the next
				// row's bits start after it.
				writer.PadBits(0);
			}
		}
	}
	#endregion





	#region Rgb48ByteSwapConverter

	private sealed class Rgb48ByteSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Swap the bytes of each 16-bit channel.
				(buffer[offset + 1], buffer[offset]) = (buffer[offset], buffer[offset + 1]);
				(buffer[offset + 3], buffer[offset + 2]) = (buffer[offset + 2], buffer[offset + 3]);
				(buffer[offset + 5], buffer[offset + 4]) = (buffer[offset + 4], buffer[offset + 5]);
				offset += 6;
			}
		}
	}
	#endregion





	#region Indexed1PaletteConverter

	private sealed class Indexed1PaletteConverter : PixelConverter
	{
		private readonly PaletteEntry[] palette;

		/// <summary>
		/// The shared instance has no palette, so Convert needs an instance from WithPalette.
		/// </summary>
		internal Indexed1PaletteConverter() { }

		private Indexed1PaletteConverter(PaletteEntry[] palette) => this.palette = palette;

		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Expanding in place must run from the last pixel back to the first. The 32-bit output
			// is wider than the 1-bit source, so a forward pass would overwrite source bits before
			// they are read.
			var stride = ImageMath.amor(1, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(1, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1) * 4;

			for (int y = 0; y < height; y++)
			{
				var reader = new BitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					// Indexes at or past the palette length become transparent black. When sku
					// returns false the four destination bytes keep what they held.
					int index = reader.Bit;
					// Only use this index value if it's available, if not returning transparent black.
					if (index < palette.Length)
					{
						if (palette[index].sku(out var alpha, out var red, out var green, out var blue))
						{
							buffer[dstPixel + 3] = alpha;
							buffer[dstPixel + 2] = red;
							buffer[dstPixel + 1] = green;
							buffer[dstPixel] = blue;
						}
					}
					else
					{
						buffer[dstPixel + 3] = 0;
						buffer[dstPixel + 2] = 0;
						buffer[dstPixel + 1] = 0;
						buffer[dstPixel] = 0;
					}
					reader.RetreatBit();
					dstPixel -= 4;
				}

				srcPixelRow -= stride;
			}
		}

		public override PixelConverter WithPalette(PaletteEntry[] palette) => new Indexed1PaletteConverter(palette);
	}
	#endregion





	#region ColorKeyConverter

	private sealed class ColorKeyConverter : PixelConverter
	{
		private readonly byte red;
		private readonly byte green;
		private readonly byte blue;

		public ColorKeyConverter(byte red, byte green, byte blue)
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
		}

		protected override int GetBitsPerPixel() => 32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Only pixels with alpha exactly 0 are recolored; their alpha stays 0. Color bytes are
			// written in B, G, R order to match the Bgra32 and Pbgra32 layouts.
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Replace the color of fully transparent pixels.
				if (buffer[offset + 3] == 0)
				{
					buffer[offset] = blue;
					buffer[offset + 1] = green;
					buffer[offset + 2] = red;
				}
				offset += 4;
			}
		}
	}
	#endregion





	#region BgraToCmykConverter

	/// <summary>
	/// In the conversion table this step is preceded by a red/blue swap, so byte 0 holds red when
	/// it runs. Example: R=255, G=128, B=0 inverts to C=0, M=127, Y=255; black is 0, so the result
	/// is 0, 127, 255, 0.
	/// </summary>
	private sealed class BgraToCmykConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Cmyk32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				int cyan = 255 - buffer[offset];
				int magenta = 255 - buffer[offset + 1];
				int yellow = 255 - buffer[offset + 2];
				// Determine the common black component.
				int black = Math.Min(Math.Min(cyan, magenta), yellow);
				buffer[offset] = (byte)(cyan - black);
				buffer[offset + 1] = (byte)(magenta - black);
				buffer[offset + 2] = (byte)(yellow - black);
				buffer[offset + 3] = (byte)black;
				offset += 4;
			}
		}
	}
	#endregion





	#region Gray8ToRgb24Converter

	private sealed class Gray8ToRgb24Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 24;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgb24;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Walks backwards because each 1-byte source grows to 3 bytes in the same buffer. With
			// 2 pixels, gray bytes 0 and 1 become bytes 3..5 first, then bytes 0..2, so byte 1 is
			// read before it is overwritten.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + pixelCount - 1;
			int dstPixel = offset + (pixelCount - 1) * 3;
			for (int i = 0; i < pixelCount; i++)
			{
				var gray = buffer[srcPixel];
				buffer[dstPixel + 2] = gray;
				buffer[dstPixel + 1] = gray;
				buffer[dstPixel] = gray;
				srcPixel--;
				dstPixel -= 3;
			}
		}
	}
	#endregion





	#region Rgb48ChannelSwapConverter

	private sealed class Rgb48ChannelSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Swap the first and the third 16-bit channel.
				(buffer[offset], buffer[offset + 4]) = (buffer[offset + 4], buffer[offset]);
				(buffer[offset + 1], buffer[offset + 5]) = (buffer[offset + 5], buffer[offset + 1]);
				offset += 6;
			}
		}
	}
	#endregion





	#region Rgba64PremultiplyConverter

	/// <summary>
	/// 16-bit channels are little-endian, low byte first. Alpha in bytes 6..7 is left untouched.
	/// </summary>
	private sealed class Rgba64PremultiplyConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Prgba64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Calculate how opaque the pixel is.
				double alpha = (buffer[offset + 7] << 8 | buffer[offset + 6]) / 65535d;

				// Premultiply each color channel with alpha.
				ushort value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * alpha + 0.5);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);

				value = (ushort)((buffer[offset + 3] << 8 | buffer[offset + 2]) * alpha + 0.5);
				buffer[offset + 2] = (byte)value;
				buffer[offset + 3] = (byte)(value >> 8);

				value = (ushort)((buffer[offset + 5] << 8 | buffer[offset + 4]) * alpha + 0.5);
				buffer[offset + 4] = (byte)value;
				buffer[offset + 5] = (byte)(value >> 8);

				offset += 8;
			}
		}
	}
	#endregion





	#region Indexed2ToIndexed8Converter

	private sealed class Indexed2ToIndexed8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Indexed8;

		/// <summary>
		/// Backwards expansion from 2-bit packed indexes to one byte each. Index values stay 0..3
		/// and are not scaled, unlike the gray conversions.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			var stride = ImageMath.amor(2, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(2, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1);

			for (int y = 0; y < height; y++)
			{
				var reader = new PackedBitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					buffer[dstPixel] = (byte)reader.Bit;
					reader.RetreatBit();
					dstPixel--;
				}

				srcPixelRow -= stride;
			}
		}
	}
	#endregion





	#region Bgra32ToGray8Converter

	private sealed class Bgra32ToGray8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		/// <summary>
		/// Shrinks forwards in place: the destination index grows by 1 for every 4 source bytes, so
		/// it never reaches an unread source pixel. Alpha is discarded.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Weighted luminosity of red, green and blue.
				buffer[dstPixel] = (byte)(0.3 * buffer[srcPixel + 2] + 0.59 * buffer[srcPixel + 1] + 0.11 * buffer[srcPixel] + 0.5);
				srcPixel += 4;
				dstPixel++;
			}
		}
	}
	#endregion





	#region BgraRedBlueSwapConverter

	private sealed class BgraRedBlueSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				(buffer[offset], buffer[offset + 2]) = (buffer[offset + 2], buffer[offset]);
				offset += 4;
			}
		}
	}
	#endregion





	#region Gray16SrgbToLinearConverter

	private sealed class Gray16SrgbToLinearConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 16;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				ushort value = (ushort)SrgbToLinear(buffer[offset + 1] << 8 | buffer[offset]);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);
				offset += 2;
			}
		}
	}
	#endregion





	#region Bgra32ToRgba64Converter

	private sealed class Bgra32ToRgba64Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgba64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 4;
			int dstPixel = offset + (pixelCount - 1) * 8;
			for (int i = 0; i < pixelCount; i++)
			{
				// Upsample each 8-bit channel to 16-bit, starting from the last one.
				for (int channel = 3; channel >= 0; channel--)
				{
					// Multiplying by 257 maps 0..255 exactly onto 0..65535: 255 gives 65535 and
					// 128 gives 32896.
					int value = buffer[srcPixel + channel] * 257;
					buffer[dstPixel + channel * 2] = (byte)value;
					buffer[dstPixel + channel * 2 + 1] = (byte)(value >> 8);
				}
				srcPixel -= 4;
				dstPixel -= 8;
			}
		}
	}
	#endregion





	#region Bgra32UnpremultiplyConverter

	private sealed class Bgra32UnpremultiplyConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Zero alpha has no color to recover, so the color bytes are set to 0. This also
				// avoids a division by zero.
				double alpha = buffer[offset + 3] / 255d;
				if (alpha != 0d)
				{
					// Example: 100 with alpha 128 (about 0.502) gives about 199.7, which rounds to
					// 200. Rounding means premultiply then unpremultiply is not always exact.
					buffer[offset] = (byte)(buffer[offset] / alpha + 0.5);
					buffer[offset + 1] = (byte)(buffer[offset + 1] / alpha + 0.5);
					buffer[offset + 2] = (byte)(buffer[offset + 2] / alpha + 0.5);
				}
				else
				{
					buffer[offset] = 0;
					buffer[offset + 1] = 0;
					buffer[offset + 2] = 0;
				}
				offset += 4;
			}
		}
	}
	#endregion





	#region Rgb24SwapConverter

	private sealed class Rgb24SwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 24;

		/// <summary>
		/// Swapping twice restores the input, which is why it is listed as its own inverse.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				(buffer[offset], buffer[offset + 2]) = (buffer[offset + 2], buffer[offset]);
				offset += 3;
			}
		}
	}
	#endregion





	#region Rgba64ToGray16LumaConverter

	private sealed class Rgba64ToGray16LumaConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray16;

		/// <summary>
		/// Forwards is possible because each 8-byte pixel shrinks to 4 bytes: a 16-bit luma
		/// followed by the unchanged 16-bit alpha.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Byte pairs 0..1, 2..3 and 4..5 are weighted 0.3, 0.59 and 0.11, so they are read
				// as R, G, B, the reverse of the 8-bit BGRA weighting.
				ushort gray = (ushort)(0.3 * (buffer[srcPixel + 1] << 8 | buffer[srcPixel]) + 0.59 * (buffer[srcPixel + 3] << 8 | buffer[srcPixel + 2]) + 0.11 * (buffer[srcPixel + 5] << 8 | buffer[srcPixel + 4]) + 0.5);
				buffer[dstPixel] = (byte)gray;
				buffer[dstPixel + 1] = (byte)(gray >> 8);
				// Keep the 16-bit alpha.
				buffer[dstPixel + 2] = buffer[srcPixel + 6];
				buffer[dstPixel + 3] = buffer[srcPixel + 7];
				srcPixel += 8;
				dstPixel += 4;
			}
		}
	}
	#endregion





	#region Indexed8PaletteConverter

	private sealed class Indexed8PaletteConverter : PixelConverter
	{
		private readonly PaletteEntry[] palette;

		/// <summary>
		/// The shared instance has no palette, so Convert needs an instance from WithPalette.
		/// </summary>
		internal Indexed8PaletteConverter() { }

		private Indexed8PaletteConverter(PaletteEntry[] palette) => this.palette = palette;

		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because every 1-byte index grows to 4 bytes.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + pixelCount - 1;
			int dstPixel = offset + (pixelCount - 1) * 4;
			for (int i = 0; i < pixelCount; i++)
			{
				// Indexes at or past the palette length become transparent black. When sku returns
				// false the destination keeps its previous bytes.
				int index = buffer[srcPixel];
				// Only use this index value if it's available, if not returning transparent black.
				if (index < palette.Length)
				{
					PaletteEntry color = palette[index];
					if (color.sku(out var alpha, out var red, out var green, out var blue))
					{
						buffer[dstPixel + 3] = alpha;
						buffer[dstPixel + 2] = red;
						buffer[dstPixel + 1] = green;
						buffer[dstPixel] = blue;
					}
				}
				else
				{
					buffer[dstPixel + 3] = 0;
					buffer[dstPixel + 2] = 0;
					buffer[dstPixel + 1] = 0;
					buffer[dstPixel] = 0;
				}
				srcPixel--;
				dstPixel -= 4;
			}
		}

		public override PixelConverter WithPalette(PaletteEntry[] palette) => new Indexed8PaletteConverter(palette);
	}
	#endregion





	#region Rgba64ExpandConverter

	private sealed class Rgba64ExpandConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgba64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because a 4-byte gray-alpha pair grows to 8 bytes.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 4;
			int dstPixel = offset + (pixelCount - 1) * 8;
			for (int i = 0; i < pixelCount; i++)
			{
				// Alpha is moved first and the gray bytes are saved in locals. For pixel 0 the
				// writes to bytes 0..3 would otherwise overwrite the source gray and alpha before
				// they are read.
				buffer[dstPixel + 6] = buffer[srcPixel + 2];
				buffer[dstPixel + 7] = buffer[srcPixel + 3];
				var low = buffer[srcPixel];
				var high = buffer[srcPixel + 1];
				buffer[dstPixel + 4] = low;
				buffer[dstPixel + 5] = high;
				buffer[dstPixel + 2] = low;
				buffer[dstPixel + 3] = high;
				buffer[dstPixel] = low;
				buffer[dstPixel + 1] = high;
				srcPixel -= 4;
				dstPixel -= 8;
			}
		}
	}
	#endregion





	#region Gray16ToGray8Converter

	private sealed class Gray16ToGray8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 16;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Keep the most significant byte.
				buffer[dstPixel] = buffer[srcPixel + 1];
				srcPixel += 2;
				dstPixel++;
			}
		}
	}
	#endregion





	#region Gray8ToGray2Converter

	private sealed class Gray8ToGray2Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray2;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int srcPixel = offset;

			// The writer starts at bit 6 so the first 2-bit value fills the top two bits of the
			// first byte.
			var writer = new PackedBitCursor(buffer, offset, 6);

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Keeps the top two bits: 0..63 give 0 and 192..255 give 3.
					writer.Bit = buffer[srcPixel] >> 6;
					srcPixel++;
					writer.AdvanceBit();
				}

				// Called once per row, so the next row's packed values start after this row's are
				// finished.
				writer.gcx(0);
			}
		}
	}
	#endregion





	#region BlackWhiteToGray8Converter

	private sealed class BlackWhiteToGray8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because 1 bit becomes a whole byte. Source rows are found from the packed
			// stride, destination rows are contiguous width-byte runs.
			var stride = ImageMath.amor(1, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(1, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1);

			for (int y = 0; y < height; y++)
			{
				var reader = new BitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					// 0 becomes 0 and 1 becomes 255.
					buffer[dstPixel] = (byte)(reader.Bit * 255);
					reader.RetreatBit();
					dstPixel--;
				}

				srcPixelRow -= stride;
			}
		}
	}
	#endregion





	#region Gray4ToGray8Converter

	private sealed class Gray4ToGray8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards expansion from packed 4-bit to one byte per pixel.
			var stride = ImageMath.amor(4, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(4, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1);

			for (int y = 0; y < height; y++)
			{
				var reader = new FourBitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					// Multiplying by 17 spreads 0..15 evenly over 0..255: 15 gives 255 and 8 gives
					// 136.
					buffer[dstPixel] = (byte)(reader.Bit * 17);
					reader.RetreatBit();
					dstPixel--;
				}

				srcPixelRow -= stride;
			}
		}
	}
	#endregion





	#region Indexed4ToIndexed8Converter

	private sealed class Indexed4ToIndexed8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Indexed8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards expansion. Index values are copied unscaled, so the result stays 0..15.
			var stride = ImageMath.amor(4, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(4, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1);

			for (int y = 0; y < height; y++)
			{
				var reader = new FourBitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					buffer[dstPixel] = (byte)reader.Bit;
					reader.RetreatBit();
					dstPixel--;
				}

				srcPixelRow -= stride;
			}
		}
	}
	#endregion





	#region Rgb48LinearToSrgbConverter

	private sealed class Rgb48LinearToSrgbConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Only the three color channels are encoded. Each is read and written as a
				// little-endian 16-bit value.
				ushort value = (ushort)LinearToSrgb(buffer[offset + 1] << 8 | buffer[offset]);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);

				value = (ushort)LinearToSrgb(buffer[offset + 3] << 8 | buffer[offset + 2]);
				buffer[offset + 2] = (byte)value;
				buffer[offset + 3] = (byte)(value >> 8);

				value = (ushort)LinearToSrgb(buffer[offset + 5] << 8 | buffer[offset + 4]);
				buffer[offset + 4] = (byte)value;
				buffer[offset + 5] = (byte)(value >> 8);

				offset += 6;
			}
		}
	}
	#endregion





	#region Gray8ToGray4Converter

	private sealed class Gray8ToGray4Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray4;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int srcPixel = offset;

			// The writer starts at bit 4 so the first value fills the high nibble of the first
			// byte.
			var writer = new FourBitCursor(buffer, offset, 4);

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Keeps the top four bits: 255 gives 15 and 136 gives 8.
					writer.Bit = buffer[srcPixel] >> 4;
					srcPixel++;
					writer.AdvanceBit();
				}

				// Called once per row, so the next row's nibbles start after this row's are
				// finished.
				writer.sve(0);
			}
		}
	}
	#endregion





	#region Rgb24ToBgra32Converter

	/// <summary>
	/// Expects the 3-byte colors packed at the start and one alpha byte per pixel starting at 4 ×
	/// pixel count, which is the layout Bgra32ToRgb24WithAlphaConverter leaves. GetStride reports 5
	/// bytes per pixel so the buffer holds both blocks.
	/// </summary>
	internal sealed class Rgb24ToBgra32Converter : PixelConverter
	{
		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override int GetStride(int width) => 5 * width;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset source, alpha and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 3;
			// The last alpha byte sits at 5N − 1. Example with N = 2: colors in 0..5, alpha in
			// 8..9, and the output fills 0..7.
			int alphaIndex = offset + 5 * pixelCount - 1;
			int dstPixel = offset + (pixelCount - 1) * 4;
			for (int i = 0; i < pixelCount; i++)
			{
				// Backwards so a pixel's 4-byte output never overwrites colors of lower pixels not
				// yet moved. The alpha block lies past 4N, so output never reaches it.
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[dstPixel + 3] = buffer[alphaIndex];
				srcPixel -= 3;
				alphaIndex--;
				dstPixel -= 4;
			}
		}
	}
	#endregion





	#region Indexed2PaletteConverter

	private sealed class Indexed2PaletteConverter : PixelConverter
	{
		private readonly PaletteEntry[] palette;

		/// <summary>
		/// The shared instance has no palette, so Convert needs an instance from WithPalette.
		/// </summary>
		internal Indexed2PaletteConverter() { }

		private Indexed2PaletteConverter(PaletteEntry[] palette) => this.palette = palette;

		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards expansion from 2-bit indexes to 4-byte BGRA.
			var stride = ImageMath.amor(2, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(2, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1) * 4;

			for (int y = 0; y < height; y++)
			{
				var reader = new PackedBitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					// Indexes at or past the palette length become transparent black. When sku
					// returns false the destination keeps its previous bytes.
					int index = reader.Bit;
					// Only use this index value if it's available, if not returning transparent black.
					if (index < palette.Length)
					{
						if (palette[index].sku(out var alpha, out var red, out var green, out var blue))
						{
							buffer[dstPixel + 3] = alpha;
							buffer[dstPixel + 2] = red;
							buffer[dstPixel + 1] = green;
							buffer[dstPixel] = blue;
						}
					}
					else
					{
						buffer[dstPixel + 3] = 0;
						buffer[dstPixel + 2] = 0;
						buffer[dstPixel + 1] = 0;
						buffer[dstPixel] = 0;
					}
					reader.RetreatBit();
					dstPixel -= 4;
				}

				srcPixelRow -= stride;
			}
		}

		public override PixelConverter WithPalette(PaletteEntry[] palette) => new Indexed2PaletteConverter(palette);
	}
	#endregion





	#region Bgra32ToRgb24WithAlphaConverter

	internal sealed class Bgra32ToRgb24WithAlphaConverter : PixelConverter
	{
		public override int GetStride(int width) => 5 * width;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			// Alpha bytes are stored after the whole source block.
			int alphaIndex = offset + 4 * width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[alphaIndex] = buffer[srcPixel + 3];
				srcPixel += 4;
				dstPixel += 3;
				alphaIndex++;
			}
		}
	}
	#endregion





	#region Rgb48ToRgba64Converter

	internal sealed class Rgb48ToRgba64Converter : PixelConverter
	{
		public override PixelFormat2 OutputFormat => PixelFormat2.Rgba64;

		/// <summary>
		/// Needs 10 bytes per pixel: 8 for the output and the source alpha block, which starts at 8
		/// × pixel count with 2 bytes per pixel.
		/// </summary>
		public override int GetStride(int width) => 10 * width;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset source, alpha and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 6;
			// The last 16-bit alpha starts at 10N − 2. Example with N = 1: colors in 0..5, alpha
			// in 8..9, and the output fills 0..7.
			int alphaIndex = offset + 10 * pixelCount - 2;
			int dstPixel = offset + (pixelCount - 1) * 8;
			for (int i = 0; i < pixelCount; i++)
			{
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[dstPixel + 3] = buffer[srcPixel + 3];
				buffer[dstPixel + 4] = buffer[srcPixel + 4];
				buffer[dstPixel + 5] = buffer[srcPixel + 5];
				buffer[dstPixel + 6] = buffer[alphaIndex];
				buffer[dstPixel + 7] = buffer[alphaIndex + 1];
				srcPixel -= 6;
				alphaIndex -= 2;
				dstPixel -= 8;
			}
		}
	}
	#endregion





	#region Indexed4PaletteConverter

	private sealed class Indexed4PaletteConverter : PixelConverter
	{
		private readonly PaletteEntry[] palette;

		/// <summary>
		/// The shared instance has no palette, so Convert needs an instance from WithPalette.
		/// </summary>
		internal Indexed4PaletteConverter() { }

		private Indexed4PaletteConverter(PaletteEntry[] palette) => this.palette = palette;

		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards expansion from 4-bit indexes to 4-byte BGRA.
			var stride = ImageMath.amor(4, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(4, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1) * 4;

			for (int y = 0; y < height; y++)
			{
				var reader = new FourBitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					// Indexes at or past the palette length become transparent black. When sku
					// returns false the destination keeps its previous bytes.
					int index = reader.Bit;
					// Only use this index value if it's available, if not returning transparent black.
					if (index < palette.Length)
					{
						if (palette[index].sku(out var alpha, out var red, out var green, out var blue))
						{
							buffer[dstPixel + 3] = alpha;
							buffer[dstPixel + 2] = red;
							buffer[dstPixel + 1] = green;
							buffer[dstPixel] = blue;
						}
					}
					else
					{
						buffer[dstPixel + 3] = 0;
						buffer[dstPixel + 2] = 0;
						buffer[dstPixel + 1] = 0;
						buffer[dstPixel] = 0;
					}
					reader.RetreatBit();
					dstPixel -= 4;
				}

				srcPixelRow -= stride;
			}
		}

		public override PixelConverter WithPalette(PaletteEntry[] palette) => new Indexed4PaletteConverter(palette);
	}
	#endregion





	#region Gray2ToGray8Converter

	private sealed class Gray2ToGray8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			var stride = ImageMath.amor(2, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(2, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1);

			for (int y = 0; y < height; y++)
			{
				var reader = new PackedBitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					// Multiplying by 85 spreads 0..3 over 0..255: 1 gives 85 and 3 gives 255.
					buffer[dstPixel] = (byte)(reader.Bit * 85);
					reader.RetreatBit();
					dstPixel--;
				}

				srcPixelRow -= stride;
			}
		}
	}
	#endregion





	#region Indexed2ToIndexed4Converter

	private sealed class Indexed2ToIndexed4Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 4;

		public override PixelFormat2 OutputFormat => PixelFormat2.Indexed4;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Source and destination are both packed, with different strides. The 4-bit rows are
			// wider, so both run backwards from the last pixel of the last row.
			var srcStride = ImageMath.amor(2, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (srcStride * (height - 1)) + ComputeBitOffset(2, width - 1, out var srcBitOffset);
			var dstStride = ImageMath.amor(4, width);
			// Calculate index of the last destination pixel.
			int dstPixelRow = offset + (dstStride * (height - 1)) + ComputeBitOffset(4, width - 1, out var dstBitOffset);

			for (int y = 0; y < height; y++)
			{
				var reader = new PackedBitCursor(buffer, srcPixelRow, srcBitOffset);
				var writer = new FourBitCursor(buffer, dstPixelRow, dstBitOffset);
				for (int x = 0; x < width; x++)
				{
					writer.Bit = reader.Bit;
					reader.RetreatBit();
					writer.RetreatBit();
				}

				srcPixelRow -= srcStride;
				dstPixelRow -= dstStride;
			}
		}
	}
	#endregion





	#region Rgb24ToGray8Converter

	/// <summary>
	/// Joins 1-byte gray values at the start with 1-byte alpha values stored from 2 × pixel count,
	/// giving gray-alpha pairs. GetStride reports 3 bytes per pixel to cover both blocks.
	/// </summary>
	internal sealed class Rgb24ToGray8Converter : PixelConverter
	{
		public override int GetStride(int width) => 3 * width;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset gray, alpha and destination to the last pixel.
			int grayIndex = offset + pixelCount - 1;
			// Example with N = 2: gray in 0..1, alpha in 4..5, and the pairs fill 0..3.
			int alphaIndex = offset + 3 * pixelCount - 1;
			int dstPixel = offset + (pixelCount - 1) * 2;
			for (int i = 0; i < pixelCount; i++)
			{
				// Alpha is written before gray. For pixel 0 the gray source is byte 0 and must
				// still be intact when it is read on the next line.
				buffer[dstPixel + 1] = buffer[alphaIndex];
				buffer[dstPixel] = buffer[grayIndex];
				grayIndex--;
				alphaIndex--;
				dstPixel -= 2;
			}
		}
	}
	#endregion





	#region Bgra32ColorAdaptationConverter

	private sealed class Bgra32ColorAdaptationConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				ref byte first = ref buffer[offset];
				ref byte second = ref buffer[offset + 1];
				ref byte third = ref buffer[offset + 2];
				ref byte fourth = ref buffer[offset + 3];
				// The fourth byte is passed in before it is forced to 255. The first three
				// arguments share storage with the outputs, so the result overwrites the input in
				// place.
				ColorAdaptation.adwz(first, second, third, fourth, out first, out second, out third);
				// Result is opaque.
				fourth = 255;
				offset += 4;
			}
		}
	}
	#endregion





	#region Gray8ToGray16Converter

	private sealed class Gray8ToGray16Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 16;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray16;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + pixelCount - 1;
			// Backwards because each byte grows to two.
			int dstPixel = offset + (pixelCount - 1) * 2;
			for (int i = 0; i < pixelCount; i++)
			{
				// Upsample 8-bit to 16-bit pixel by multiplying each byte by 0x101.
				int value = buffer[srcPixel] * 257;
				// Set LSB.
				buffer[dstPixel] = (byte)value;
				// MSB.
				buffer[dstPixel + 1] = (byte)(value >> 8);
				srcPixel--;
				dstPixel -= 2;
			}
		}
	}
	#endregion





	#region Rgba64ToRgb48Converter

	internal sealed class Rgba64ToRgb48Converter : PixelConverter
	{
		public override int GetStride(int width) => 10 * width;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			// Alpha values are stored after the whole source block.
			int alphaIndex = offset + 8 * width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[dstPixel + 3] = buffer[srcPixel + 3];
				buffer[dstPixel + 4] = buffer[srcPixel + 4];
				buffer[dstPixel + 5] = buffer[srcPixel + 5];
				buffer[alphaIndex] = buffer[srcPixel + 6];
				buffer[alphaIndex + 1] = buffer[srcPixel + 7];
				srcPixel += 8;
				dstPixel += 6;
				alphaIndex += 2;
			}
		}
	}
	#endregion





	#region Rgba64ChannelSwapConverter

	/// <summary>
	/// Swaps channel pairs 0..1 and 4..5 and leaves the middle channel and alpha in place. Applying
	/// it twice restores the input.
	/// </summary>
	private sealed class Rgba64ChannelSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Swap the first and the third 16-bit channel.
				(buffer[offset], buffer[offset + 4]) = (buffer[offset + 4], buffer[offset]);
				(buffer[offset + 1], buffer[offset + 5]) = (buffer[offset + 5], buffer[offset + 1]);
				offset += 8;
			}
		}
	}
	#endregion





	#region Rgba64LinearToSrgbConverter

	private sealed class Rgba64LinearToSrgbConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		/// <summary>
		/// Alpha bytes 6..7 are not gamma encoded, only the three color channels.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				ushort value = (ushort)LinearToSrgb(buffer[offset + 1] << 8 | buffer[offset]);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);

				value = (ushort)LinearToSrgb(buffer[offset + 3] << 8 | buffer[offset + 2]);
				buffer[offset + 2] = (byte)value;
				buffer[offset + 3] = (byte)(value >> 8);

				value = (ushort)LinearToSrgb(buffer[offset + 5] << 8 | buffer[offset + 4]);
				buffer[offset + 4] = (byte)value;
				buffer[offset + 5] = (byte)(value >> 8);

				offset += 8;
			}
		}
	}
	#endregion





	#region Gray8ToBgra32Converter

	private sealed class Gray8ToBgra32Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + pixelCount - 1;
			// Backwards because each byte grows to four. The result is always opaque.
			int dstPixel = offset + (pixelCount - 1) * 4;
			for (int i = 0; i < pixelCount; i++)
			{
				// Get grayscale luminosity.
				var color = buffer[srcPixel];
				// Construct opaque BGRA.
				buffer[dstPixel + 3] = 255;
				buffer[dstPixel + 2] = color;
				buffer[dstPixel + 1] = color;
				buffer[dstPixel] = color;
				srcPixel--;
				dstPixel -= 4;
			}
		}
	}
	#endregion





	#region Gray2ToGray4Converter

	private sealed class Gray2ToGray4Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 4;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray4;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Both layouts are packed. Reading and writing run backwards because the 4-bit rows
			// are longer than the 2-bit rows.
			var srcStride = ImageMath.amor(2, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (srcStride * (height - 1)) + ComputeBitOffset(2, width - 1, out var srcBitOffset);
			var dstStride = ImageMath.amor(4, width);
			// Calculate index of the last destination pixel.
			int dstPixelRow = offset + (dstStride * (height - 1)) + ComputeBitOffset(4, width - 1, out var dstBitOffset);

			for (int y = 0; y < height; y++)
			{
				var reader = new PackedBitCursor(buffer, srcPixelRow, srcBitOffset);
				var writer = new FourBitCursor(buffer, dstPixelRow, dstBitOffset);
				for (int x = 0; x < width; x++)
				{
					// Multiplying by 5 maps 0..3 onto 0..15: 3 gives 15.
					writer.Bit = (byte)(reader.Bit * 5);
					reader.RetreatBit();
					writer.RetreatBit();
				}

				srcPixelRow -= srcStride;
				dstPixelRow -= dstStride;
			}
		}
	}
	#endregion





	#region Rgba64SrgbToLinearConverter

	private sealed class Rgba64SrgbToLinearConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		/// <summary>
		/// Alpha bytes 6..7 are not gamma decoded.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				ushort value = (ushort)SrgbToLinear(buffer[offset + 1] << 8 | buffer[offset]);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);

				value = (ushort)SrgbToLinear(buffer[offset + 3] << 8 | buffer[offset + 2]);
				buffer[offset + 2] = (byte)value;
				buffer[offset + 3] = (byte)(value >> 8);

				value = (ushort)SrgbToLinear(buffer[offset + 5] << 8 | buffer[offset + 4]);
				buffer[offset + 4] = (byte)value;
				buffer[offset + 5] = (byte)(value >> 8);

				offset += 8;
			}
		}
	}
	#endregion





	#region Rgba64ByteSwapConverter

	/// <summary>
	/// Reverses the byte order of all four 16-bit channels. Applying it twice restores the input.
	/// </summary>
	private sealed class Rgba64ByteSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Swap the bytes of each 16-bit channel.
				(buffer[offset + 1], buffer[offset]) = (buffer[offset], buffer[offset + 1]);
				(buffer[offset + 3], buffer[offset + 2]) = (buffer[offset + 2], buffer[offset + 3]);
				(buffer[offset + 5], buffer[offset + 4]) = (buffer[offset + 4], buffer[offset + 5]);
				(buffer[offset + 7], buffer[offset + 6]) = (buffer[offset + 6], buffer[offset + 7]);
				offset += 8;
			}
		}
	}
	#endregion





	#region Gray16ToBgra32Converter

	private sealed class Gray16ToBgra32Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		/// <summary>
		/// Reads 8-bit gray-alpha pairs, not 16-bit gray. Backwards because each 2-byte pair grows
		/// to 4 bytes.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 2;
			int dstPixel = offset + (pixelCount - 1) * 4;
			for (int i = 0; i < pixelCount; i++)
			{
				// Second byte holds the alpha.
				buffer[dstPixel + 3] = buffer[srcPixel + 1];
				var gray = buffer[srcPixel];
				buffer[dstPixel + 2] = gray;
				buffer[dstPixel + 1] = gray;
				buffer[dstPixel] = gray;
				srcPixel -= 2;
				dstPixel -= 4;
			}
		}
	}
	#endregion





	#region Gray16ToRgba64Converter

	private sealed class Gray16ToRgba64Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgba64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because each 2-byte value grows to 8 bytes.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 2;
			int dstPixel = offset + (pixelCount - 1) * 8;
			for (int i = 0; i < pixelCount; i++)
			{
				// Both gray bytes are saved before any write, since for pixel 0 the destination
				// overlaps bytes 0..1. Alpha bytes 255,255 give 65535, fully opaque.
				var source = buffer[srcPixel];
				var sourceM = buffer[srcPixel + 1];
				// Store red, green and blue components for opaque pixel.
				buffer[dstPixel + 6] = 255;
				buffer[dstPixel + 7] = 255;
				buffer[dstPixel + 4] = source;
				buffer[dstPixel + 5] = sourceM;
				buffer[dstPixel + 2] = source;
				buffer[dstPixel + 3] = sourceM;
				buffer[dstPixel] = source;
				buffer[dstPixel + 1] = sourceM;
				srcPixel -= 2;
				dstPixel -= 8;
			}
		}
	}
	#endregion





	#region Rgba64ToGray16Converter

	private sealed class Rgba64ToGray16Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray16;

		/// <summary>
		/// Forwards because each 8-byte pixel shrinks to 2 bytes. Alpha is discarded. Weights apply
		/// to byte pairs 0..1, 2..3 and 4..5 as R, G, B.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				ushort gray = (ushort)(0.3 * (buffer[srcPixel + 1] << 8 | buffer[srcPixel]) + 0.59 * (buffer[srcPixel + 3] << 8 | buffer[srcPixel + 2]) + 0.11 * (buffer[srcPixel + 5] << 8 | buffer[srcPixel + 4]) + 0.5);
				buffer[dstPixel] = (byte)gray;
				buffer[dstPixel + 1] = (byte)(gray >> 8);
				srcPixel += 8;
				dstPixel += 2;
			}
		}
	}
	#endregion





	#region Rgba64OpaqueConverter

	private sealed class Rgba64OpaqueConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgba64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because each 6-byte pixel grows to 8 bytes. Alpha is set to 65535.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 6;
			int dstPixel = offset + (pixelCount - 1) * 8;
			for (int i = 0; i < pixelCount; i++)
			{
				buffer[dstPixel + 6] = 255;
				buffer[dstPixel + 7] = 255;
				buffer[dstPixel + 4] = buffer[srcPixel + 4];
				buffer[dstPixel + 5] = buffer[srcPixel + 5];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[dstPixel + 3] = buffer[srcPixel + 3];
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				srcPixel -= 6;
				dstPixel -= 8;
			}
		}
	}
	#endregion





	#region ConverterChain

	/// <summary>
	/// Runs its steps in array order on the same buffer region.
	/// </summary>
	private sealed class ConverterChain : PixelConverter
	{
		private readonly PixelConverter[] converters;

		internal ConverterChain(PixelConverter[] converters) => this.converters = converters;

		/// <summary>
		/// The format is that of the last step that reports one. Steps that only reorder or swap
		/// bytes report the default and are skipped.
		/// </summary>
		public override PixelFormat2 OutputFormat =>
			converters.LastOrDefault(converter => converter.OutputFormat != default)?.OutputFormat ?? PixelFormat2.Default;

		public override PixelConverter Invert()
		{
			// Inverses run in reverse order. If any step has no inverse, the whole chain has none.
			PixelConverter[] inverses = converters.AsEnumerable().Reverse().Select(converter => converter.Invert()).ToArray();
			if (!Array.TrueForAll(inverses, converter => converter != null))
				return null;
			return Combine(inverses);
		}

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			for (int i = 0; i < converters.Length; i++)
				converters[i].Convert(buffer, offset, width, height);
		}

		public override int GetStride(int width)
		{
			// The buffer must fit the widest intermediate layout, so the stride is the largest any
			// step asks for.
			int stride = converters[0].GetStride(width);
			for (int i = 1; i < converters.Length; i++)
			{
				int current = converters[i].GetStride(width);
				if (current > stride)
					stride = current;
			}
			return stride;
		}

		public override PixelConverter WithPalette(PaletteEntry[] palette)
		{
			// Only the first step receives the palette, since a palette converter only makes sense
			// as the first step. When it returns itself, the chain is reused unchanged.
			PixelConverter first = converters[0];
			PixelConverter replaced = first.WithPalette(palette);
			if (ReferenceEquals(replaced, first))
				return this;

			var chain = (PixelConverter[])converters.Clone();
			chain[0] = replaced;
			return new ConverterChain(chain);
		}

		public override string ToString()
		{
			StringBuilder builder = StringBuilderHelper.jhg(16);
			for (int i = 0; i < converters.Length; i++)
				builder.Append(converters[i].ToString()).Append(' ');
			// Remove the trailing separator.
			builder.Length = builder.Length - 1;
			return StringBuilderHelper.jhi(builder);
		}
	}
	#endregion





	#region PremultiplyConverter

	private sealed class PremultiplyConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Pbgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Example: 200 with alpha 128 (about 0.502) gives 100.4 + 0.5, which truncates to
				// 100. Alpha 255 leaves colors unchanged.
				double alpha = buffer[offset + 3] / 255d;
				buffer[offset] = (byte)(buffer[offset] * alpha + 0.5);
				buffer[offset + 1] = (byte)(buffer[offset + 1] * alpha + 0.5);
				buffer[offset + 2] = (byte)(buffer[offset + 2] * alpha + 0.5);
				offset += 4;
			}
		}
	}
	#endregion





	#region Rgb24ToRgb48Converter

	private sealed class Rgb24ToRgb48Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgb48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because each 3-byte pixel grows to 6 bytes. The last channel is done first
			// because it lands furthest from the source.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 3;
			int dstPixel = offset + (pixelCount - 1) * 6;
			for (int i = 0; i < pixelCount; i++)
			{
				// Upsample 8-bit to 16-bit channels by multiplying each byte by 0x101.
				int value = buffer[srcPixel + 2] * 257;
				buffer[dstPixel + 4] = (byte)value;
				buffer[dstPixel + 5] = (byte)(value >> 8);
				value = buffer[srcPixel + 1] * 257;
				buffer[dstPixel + 2] = (byte)value;
				buffer[dstPixel + 3] = (byte)(value >> 8);
				value = buffer[srcPixel] * 257;
				buffer[dstPixel] = (byte)value;
				buffer[dstPixel + 1] = (byte)(value >> 8);
				srcPixel -= 3;
				dstPixel -= 6;
			}
		}
	}
	#endregion





	#region Gray16ToRgb48Converter

	private sealed class Gray16ToRgb48Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgb48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because each 2-byte value is copied into three 16-bit channels.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 2;
			int dstPixel = offset + (pixelCount - 1) * 6;
			for (int i = 0; i < pixelCount; i++)
			{
				// Both bytes are saved before writing, since for pixel 0 the destination overlaps
				// the source pair.
				var low = buffer[srcPixel];
				var high = buffer[srcPixel + 1];
				buffer[dstPixel + 4] = low;
				buffer[dstPixel + 5] = high;
				buffer[dstPixel + 2] = low;
				buffer[dstPixel + 3] = high;
				buffer[dstPixel] = low;
				buffer[dstPixel + 1] = high;
				srcPixel -= 2;
				dstPixel -= 6;
			}
		}
	}
	#endregion





	#region Bgra32ToRgb24Converter

	private sealed class Bgra32ToRgb24Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgb24;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Forwards because each 4-byte pixel shrinks to 3. Byte order stays B, G, R; the table
			// adds Rgb24Swap where R, G, B is needed.
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Copy the color bytes and drop the alpha.
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				srcPixel += 4;
				dstPixel += 3;
			}
		}
	}
	#endregion





	#region Indexed1ToIndexed8Converter

	private sealed class Indexed1ToIndexed8Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 8;

		public override PixelFormat2 OutputFormat => PixelFormat2.Indexed8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards expansion. Values stay 0 or 1 and are not scaled.
			var stride = ImageMath.amor(1, width);
			// Calculate index of the last source pixel.
			int srcPixelRow = offset + (stride * (height - 1)) + ComputeBitOffset(1, width - 1, out var bitOffset);
			// Calculate index of the last destination pixel.
			int dstPixel = offset + ((width * height) - 1);

			for (int y = 0; y < height; y++)
			{
				var reader = new BitCursor(buffer, srcPixelRow, bitOffset);
				for (int x = 0; x < width; x++)
				{
					buffer[dstPixel] = (byte)reader.Bit;
					reader.RetreatBit();
					dstPixel--;
				}

				srcPixelRow -= stride;
			}
		}
	}
	#endregion





	#region Gray16ByteSwapConverter

	private sealed class Gray16ByteSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 16;

		/// <summary>
		/// Swapping the two bytes twice restores the input.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				(buffer[offset + 1], buffer[offset]) = (buffer[offset], buffer[offset + 1]);
				offset += 2;
			}
		}
	}
	#endregion





	#region Rgba64ToBgra32Converter

	private sealed class Rgba64ToBgra32Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Forwards because each 8-byte pixel shrinks to 4. Channel order stays as stored, so
			// the table adds a red/blue swap where needed.
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Round each 16-bit channel to the nearest 8-bit value.
				buffer[dstPixel] = (byte)((buffer[srcPixel + 1] << 8 | buffer[srcPixel]) / 257d + 0.5);
				buffer[dstPixel + 1] = (byte)((buffer[srcPixel + 3] << 8 | buffer[srcPixel + 2]) / 257d + 0.5);
				buffer[dstPixel + 2] = (byte)((buffer[srcPixel + 5] << 8 | buffer[srcPixel + 4]) / 257d + 0.5);
				buffer[dstPixel + 3] = (byte)((buffer[srcPixel + 7] << 8 | buffer[srcPixel + 6]) / 257d + 0.5);
				srcPixel += 8;
				dstPixel += 4;
			}
		}
	}
	#endregion





	#region Gray16LinearToSrgbConverter

	private sealed class Gray16LinearToSrgbConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 16;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				ushort value = (ushort)LinearToSrgb(buffer[offset + 1] << 8 | buffer[offset]);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);
				offset += 2;
			}
		}
	}
	#endregion





	#region Rgb48PassThroughConverter

	private sealed class Rgb48PassThroughConverter : PixelConverter
	{
		/// <summary>
		/// Reports 64 bits per pixel because the buffer must hold the wider source. Output is 6
		/// bytes per pixel, packed forwards.
		/// </summary>
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgb48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Copy the color channels and drop the alpha.
				buffer[dstPixel] = buffer[srcPixel];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[dstPixel + 3] = buffer[srcPixel + 3];
				buffer[dstPixel + 4] = buffer[srcPixel + 4];
				buffer[dstPixel + 5] = buffer[srcPixel + 5];
				srcPixel += 8;
				dstPixel += 6;
			}
		}
	}
	#endregion





	#region Rgb48ToRgb24Converter

	private sealed class Rgb48ToRgb24Converter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgb24;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Forwards because each 6-byte pixel shrinks to 3.
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Round each 16-bit channel to the nearest 8-bit value.
				buffer[dstPixel] = (byte)((buffer[srcPixel + 1] << 8 | buffer[srcPixel]) / 257d + 0.5);
				buffer[dstPixel + 1] = (byte)((buffer[srcPixel + 3] << 8 | buffer[srcPixel + 2]) / 257d + 0.5);
				buffer[dstPixel + 2] = (byte)((buffer[srcPixel + 5] << 8 | buffer[srcPixel + 4]) / 257d + 0.5);
				srcPixel += 6;
				dstPixel += 3;
			}
		}
	}
	#endregion





	#region Prgba64UnpremultiplyConverter

	private sealed class Prgba64UnpremultiplyConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 64;

		public override PixelFormat2 OutputFormat => PixelFormat2.Rgba64;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Determine how opaque the quad is.
				double alpha = (buffer[offset + 7] << 8 | buffer[offset + 6]) / 65535d;
				// Zero alpha sets the color channels to 0 and keeps alpha at 0. This also avoids a
				// division by zero.
				if (alpha != 0d)
				{
					// Unpremultiply each color channel with its alpha.
					ushort value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) / alpha + 0.5);
					buffer[offset] = (byte)value;
					buffer[offset + 1] = (byte)(value >> 8);

					value = (ushort)((buffer[offset + 3] << 8 | buffer[offset + 2]) / alpha + 0.5);
					buffer[offset + 2] = (byte)value;
					buffer[offset + 3] = (byte)(value >> 8);

					value = (ushort)((buffer[offset + 5] << 8 | buffer[offset + 4]) / alpha + 0.5);
					buffer[offset + 4] = (byte)value;
					buffer[offset + 5] = (byte)(value >> 8);
				}
				else
				{
					buffer[offset] = 0;
					buffer[offset + 1] = 0;
					buffer[offset + 2] = 0;
					buffer[offset + 3] = 0;
					buffer[offset + 4] = 0;
					buffer[offset + 5] = 0;
				}
				offset += 8;
			}
		}
	}
	#endregion





	#region Bgra32ByteSwapConverter

	private sealed class Bgra32ByteSwapConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		/// <summary>
		/// Swaps bytes within each of the two 16-bit pairs of a 4-byte group. Applying it twice
		/// restores the input.
		/// </summary>
		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				(buffer[offset + 1], buffer[offset]) = (buffer[offset], buffer[offset + 1]);
				(buffer[offset + 3], buffer[offset + 2]) = (buffer[offset + 2], buffer[offset + 3]);
				offset += 4;
			}
		}
	}
	#endregion





	#region Gray16ExpandConverter2

	/// <summary>
	/// Joins 16-bit gray values at the start with 16-bit alpha values stored from 4 × pixel count.
	/// GetStride reports 6 bytes per pixel to cover both blocks.
	/// </summary>
	internal sealed class Gray16ExpandConverter2 : PixelConverter
	{
		public override int GetStride(int width) => 6 * width;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray16;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			// Offset gray, alpha and destination to the last pixel.
			int grayIndex = offset + (pixelCount - 1) * 2;
			// Example with N = 1: gray in 0..1, alpha in 4..5, and the output fills 0..3.
			int alphaIndex = offset + 6 * pixelCount - 2;
			int dstPixel = offset + (pixelCount - 1) * 4;
			for (int i = 0; i < pixelCount; i++)
			{
				// Alpha is written before gray. For pixel 0 the gray source is bytes 0..1, which
				// are only overwritten by the last two writes.
				buffer[dstPixel + 3] = buffer[alphaIndex + 1];
				buffer[dstPixel + 2] = buffer[alphaIndex];
				buffer[dstPixel + 1] = buffer[grayIndex + 1];
				buffer[dstPixel] = buffer[grayIndex];
				grayIndex -= 2;
				alphaIndex -= 2;
				dstPixel -= 4;
			}
		}
	}
	#endregion





	#region Rgb24ToBgra32OpaqueConverter

	private sealed class Rgb24ToBgra32OpaqueConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Bgra32;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Backwards because each 3-byte pixel grows to 4. Channel order is kept and alpha is
			// set to 255.
			int pixelCount = width * height;
			// Offset source and destination to the last pixel.
			int srcPixel = offset + (pixelCount - 1) * 3;
			int dstPixel = offset + (pixelCount - 1) * 4;
			for (int i = 0; i < pixelCount; i++)
			{
				// The alpha byte is written first. It is the next pixel's first source byte, which
				// has already been moved.
				buffer[dstPixel + 3] = 255;
				buffer[dstPixel + 2] = buffer[srcPixel + 2];
				buffer[dstPixel + 1] = buffer[srcPixel + 1];
				buffer[dstPixel] = buffer[srcPixel];
				srcPixel -= 3;
				dstPixel -= 4;
			}
		}
	}
	#endregion





	#region Bgra32ToGray8AlphaConverter

	private sealed class Bgra32ToGray8AlphaConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 32;

		public override PixelFormat2 OutputFormat => PixelFormat2.Gray8;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			// Forwards because each 4-byte pixel shrinks to a 2-byte gray-alpha pair. Uses the
			// same weights as Bgra32ToGray8Converter.
			int pixelCount = width * height;
			int srcPixel = offset;
			int dstPixel = offset;
			for (int i = 0; i < pixelCount; i++)
			{
				// Weighted luminosity followed by the alpha.
				buffer[dstPixel] = (byte)(0.3 * buffer[srcPixel + 2] + 0.59 * buffer[srcPixel + 1] + 0.11 * buffer[srcPixel] + 0.5);
				buffer[dstPixel + 1] = buffer[srcPixel + 3];
				srcPixel += 4;
				dstPixel += 2;
			}
		}
	}
	#endregion





	#region Rgb48SrgbToLinearConverter

	private sealed class Rgb48SrgbToLinearConverter : PixelConverter
	{
		protected override int GetBitsPerPixel() => 48;

		public override void Convert(byte[] buffer, int offset, int width, int height)
		{
			int pixelCount = width * height;
			for (int i = 0; i < pixelCount; i++)
			{
				// Only the three 16-bit color channels are decoded.
				ushort value = (ushort)SrgbToLinear(buffer[offset + 1] << 8 | buffer[offset]);
				buffer[offset] = (byte)value;
				buffer[offset + 1] = (byte)(value >> 8);

				value = (ushort)SrgbToLinear(buffer[offset + 3] << 8 | buffer[offset + 2]);
				buffer[offset + 2] = (byte)value;
				buffer[offset + 3] = (byte)(value >> 8);

				value = (ushort)SrgbToLinear(buffer[offset + 5] << 8 | buffer[offset + 4]);
				buffer[offset + 4] = (byte)value;
				buffer[offset + 5] = (byte)(value >> 8);

				offset += 6;
			}
		}
	}
	#endregion
}
