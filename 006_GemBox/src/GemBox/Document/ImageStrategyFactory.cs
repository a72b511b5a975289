/*
 * Maps a TIFF color type to a new pixel-writing strategy for the pixel type TDrawing.
 * CreateDecoder covers chunky (interleaved) layouts and CreatePlanarDecoder covers layouts stored
 * as separate planes. Each case passes on only the inputs its strategy takes: bit depths,
 * extra-sample type, palette, YCbCr tags, allocator, configuration, or a flag that is true for
 * big-endian byte order. The two switches share no color type, so the caller must call the method
 * that matches the image's planar configuration; any other value throws.
 */
using System.Runtime.CompilerServices;

namespace GemBox.Document
{
	internal static class ImageStrategyFactory<TDrawing>
	where TDrawing : unmanaged, IPixel<TDrawing>
	{
		/// <summary>
		/// The value passed as compressionFormat is a TiffColorType, and every branch returns a
		/// fresh strategy instance.
		/// </summary>
		public static ChunkyImageStrategy<TDrawing> CreateDecoder(Configuration configuration, MemoryAllocator memoryAllocator, TiffColorType compressionFormat,
			BitsPerSample bitsPerSample, ExtraSampleType? extraSampleType, ushort[] colorMap,
			Rational[] referenceBlackWhiteTags, Rational[] coefficientsTags, ushort[] subSamplingTags, ByteOrder byteOrder)
		{
			switch (compressionFormat)
			{
				// The plain WhiteIsZero and BlackIsZero cases take bitsPerSample and so handle a
				// depth known only at run time, while the suffixed cases use strategies fixed to
				// one depth.
				case TiffColorType.WhiteIsZero:
					return new WriteWhiteIsZeroStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.WhiteIsZero1:
					return new WriteWhiteIsZero1BitStrategy<TDrawing>();

				case TiffColorType.WhiteIsZero4:
					return new WriteWhiteIsZero4BitStrategy<TDrawing>();

				case TiffColorType.WhiteIsZero8:
					return new WriteWhiteIsZero8BitStrategy<TDrawing>();

				case TiffColorType.WhiteIsZero16:
					// From 16 bits up a sample spans several bytes, so these strategies get the
					// big-endian flag; the 1-, 4- and 8-bit ones take none.
					return new WriteWhiteIsZero16BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.WhiteIsZero24:
					return new WriteWhiteIsZero24BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.WhiteIsZero32:
					return new WriteWhiteIsZero32BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.WhiteIsZero32Float:
					return new WriteWhiteIsZero32BitFloatStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.BlackIsZero:
					return new WriteBlackIsZeroStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.BlackIsZero1:
					return new WriteBlackIsZero1BitStrategy<TDrawing>();

				case TiffColorType.BlackIsZero4:
					return new WriteBlackIsZero4BitStrategy<TDrawing>();

				case TiffColorType.BlackIsZero8:
					// Only the 8- and 16-bit BlackIsZero strategies receive the configuration;
					// their WhiteIsZero counterparts do not.
					return new WriteBlackIsZero8BitStrategy<TDrawing>(configuration);

				case TiffColorType.BlackIsZero16:
					return new WriteBlackIsZero16BitStrategy<TDrawing>(configuration, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.BlackIsZero24:
					return new WriteBlackIsZero24BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.BlackIsZero32:
					return new WriteBlackIsZero32BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.BlackIsZero32Float:
					return new WriteBlackIsZero32BitFloatStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				// Plain Rgb and the packed widths of 2, 3, 5, 6, 10, 12 and 14 bits per channel
				// share one generic strategy driven by bitsPerSample; 4- and 8-bit RGB get
				// dedicated strategies instead.
				case TiffColorType.Rgb:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgb222:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba2222:
					// Alpha variants also pass the nullable extraSampleType, the TIFF field that
					// says whether the alpha is associated or unassociated.
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb333:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba3333:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb444:
					return new WriteRgb444To32BitStrategy<TDrawing>();

				case TiffColorType.Rgba4444:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb555:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba5555:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb666:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba6666:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb888:
					return new WriteRgb888To32BitStrategy<TDrawing>(configuration);

				case TiffColorType.Rgba8888:
					// Among chunky types, only 8- and 16-bit RGBA and YCbCr are given the memory
					// allocator.
					return new WriteRgba8888Strategy<TDrawing>(configuration, memoryAllocator, extraSampleType);

				case TiffColorType.Rgb101010:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba10101010:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb121212:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba12121212:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb141414:
					return new WriteRgbTo32BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba14141414:
					return new WriteRgbaTo32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.Rgb161616:
					// From 16 bits per channel up each width has its own strategy, named by total
					// bits per pixel: 16 × 3 = 48 for Rgb161616, 32 × 4 = 128 for Rgba32323232.
					return new WriteRgb48BitStrategy<TDrawing>(configuration, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgba16161616:
					return new WriteRgba64BitStrategy<TDrawing>(configuration, memoryAllocator, extraSampleType, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgb242424:
					return new WriteRgb72BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgba24242424:
					return new WriteRgba96BitStrategy<TDrawing>(extraSampleType, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgb323232:
					return new WriteRgb96BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgba32323232:
					return new WriteRgba128BitStrategy<TDrawing>(extraSampleType, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.RgbFloat323232:
					return new WriteRgbFloat96BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.RgbaFloat32323232:
					return new WriteRgbaFloat128BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				// Only the palette case uses colorMap.
				case TiffColorType.PaletteColor:
					return new WriteRgbFromIndexedPalette24BitStrategy<TDrawing>(bitsPerSample, colorMap);

				// Only YCbCr uses the reference black/white, coefficient and subsampling tags.
				case TiffColorType.YCbCr:
					return new WriteYCbCrTo24BitStrategy<TDrawing>(memoryAllocator, referenceBlackWhiteTags, coefficientsTags, subSamplingTags);

				case TiffColorType.CieLab:
					return new WriteCieLabStrategy<TDrawing>();

				case TiffColorType.Cmyk:
					return new WriteCmykTo32BitStrategy<TDrawing>();

				// The enum's text, its name or its number when undefined, goes into the exception,
				// which is thrown rather than null being returned.
				default:
					throw ExceptionsHelper.GetUnsupportedNumberException(compressionFormat.ToString());
			}
		}

		/// <summary>
		/// Unlike CreateDecoder, this takes no configuration or memory allocator.
		/// </summary>
		public static PlanarImageStrategy<TDrawing> CreatePlanarDecoder(TiffColorType compressionFormat, BitsPerSample bitsPerSample,
			ExtraSampleType? extraSampleType, ushort[] colorMap, Rational[] referenceBlackWhiteTags, Rational[] coefficientsTags,
			ushort[] subSamplingTags, ByteOrder byteOrder)
		{
			switch (compressionFormat)
			{
				case TiffColorType.Rgb888Planar:
					// Only the 8-bit planar cases take bitsPerSample; wider ones take the
					// big-endian flag.
					return new WriteRgbFromSeparatePlanes24BitStrategy<TDrawing>(bitsPerSample);

				case TiffColorType.Rgba8888Planar:
					return new WriteRgbaFromSeparatePlanes32BitStrategy<TDrawing>(extraSampleType, bitsPerSample);

				case TiffColorType.YCbCrPlanar:
					return new WriteYCbCrFromSeparatePlanesTo24BitStrategy<TDrawing>(referenceBlackWhiteTags, coefficientsTags, subSamplingTags);

				case TiffColorType.Rgb161616Planar:
					return new WriteRgbFromSeparatePlanes48BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgba16161616Planar:
					return new WriteRgbaFromSeparatePlanes64BitStrategy<TDrawing>(extraSampleType, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgb242424Planar:
					return new WriteRgbFromSeparatePlanes72BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgba24242424Planar:
					return new WriteRgbaFromSeparatePlanes96BitStrategy<TDrawing>(extraSampleType, byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgb323232Planar:
					return new WriteRgbFromSeparatePlanes96BitStrategy<TDrawing>(byteOrder == ByteOrder.BigEndian);

				case TiffColorType.Rgba32323232Planar:
					return new WriteRgbaFromSeparatePlanes128BitStrategy<TDrawing>(extraSampleType, byteOrder == ByteOrder.BigEndian);

				// Chunky types such as Rgb888 land here and throw, since this switch lists only
				// planar types.
				default:
					throw ExceptionsHelper.GetUnsupportedNumberException(compressionFormat.ToString());
			}
		}
	}
}
