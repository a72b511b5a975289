/*
 * Provides the SkiaSharp side of encoding: CanEncodeTo and CreateEncoder expose PNG and JPEG
 * output, and Shrink downsizes an encoded image held in a stream. SkiaBitmapEncoder receives each
 * frame's raw pixels from its base class, together with a source and destination native format
 * taken from toNativePixelFormatMap for the target container. WriteFrameNative wraps the pixels in
 * an SKPixmap, converts them with Skia when the two formats differ, and writes the encoded result
 * to the encoder's stream. Encode is the single place that picks the Skia encoder for each
 * container format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SkiaSharp;

namespace GemBox.Drawing.Imaging.Impl
{
	sealed partial class SkiaBitmapProcessorImpl
	{
		#region Methods

		/// <summary>
		/// True only for Png and Jpeg, the keys of encodingFormatMap.
		/// </summary>
		public override bool CanEncodeTo(BitmapEncodingFormat encodingFormat) => SkiaBitmapEncoder.encodingFormatMap.ContainsKey(encodingFormat);

		/// <summary>
		/// The format is not checked here; TryEncode calls CanEncodeTo before creating an encoder.
		/// </summary>
		public override BitmapEncoder CreateEncoder(Stream stream, BitmapEncodingFormat encodingFormat) => new SkiaBitmapEncoder(stream, encodingFormat);

		/// <summary>
		/// Decodes the whole stream, asks ShouldShrink for the target size, and redraws the image
		/// onto a surface of that size. It then re-encodes at quality 100, as JPEG when the source
		/// stream is JPEG and as PNG otherwise. The input stream is rewound in both outcomes; when
		/// shrinking happens, the caller gets a new MemoryStream positioned at 0.
		/// </summary>
		public override Stream Shrink(Stream stream, double width, double height, double dpi)
		{
			using (var skData = SKData.Create(stream))
			using (var bitmap = SKBitmap.Decode(skData))
			{
				if (ShouldShrink(bitmap.Width, bitmap.Height, width, height, dpi, out var scaleWidth, out var scaleHeight, out var scaleFactor))
				{
					// The surface uses the platform's native color type with premultiplied alpha,
					// whatever the source's format.
					using (var skSurface = SKSurface.Create(new SKImageInfo(scaleWidth, scaleHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul)))
					using (var skCanvas = skSurface.Canvas)
					using (var skPaint = new SKPaint())
					{
						// Stronger reductions get the better filter: a scaleFactor of 0.75 uses
						// Medium, while 0.5 or below uses High.
						skPaint.FilterQuality = scaleFactor > 0.5 ? SKFilterQuality.Medium : SKFilterQuality.High;
						skCanvas.DrawBitmap(bitmap, new SKRect(0, 0, bitmap.Width, bitmap.Height), new SKRect(0, 0, scaleWidth, scaleHeight), skPaint);
						// Flush completes pending drawing before the surface is snapshotted.
						skCanvas.Flush();

						using (var skImage = skSurface.Snapshot())
						using (var encodedData = skImage.Encode(BitmapDecoder.GetEncodingFormat(stream, out _) == BitmapEncodingFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, 100))
						{
							var resultStream = new MemoryStream();
							encodedData.SaveTo(resultStream);

							// Both streams are rewound so the caller can read either from the
							// start.
							stream.Position = 0;
							resultStream.Position = 0;

							return resultStream;
						}
					}
				}
			}

			// Only reached if no shrinking is needed.
			stream.Position = 0;
			return stream;
		}
		#endregion Methods

		#region Classes

		#region SkiaBitmapEncoder

		private sealed class SkiaBitmapEncoder : BitmapEncoder<SKPixelFormat>
		{
			#region Fields

			/// <summary>
			/// Container formats this encoder can write; CanEncodeTo reads this map directly.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<BitmapEncodingFormat, SKEncodedImageFormat> encodingFormatMap = new Dictionary<BitmapEncodingFormat, SKEncodedImageFormat>
			{
				{ BitmapEncodingFormat.Png, SKEncodedImageFormat.Png },
				{ BitmapEncodingFormat.Jpeg, SKEncodedImageFormat.Jpeg }
			};

			/// <summary>
			/// For each container, maps every library pixel format to the Skia format given to the
			/// encoder, plus an optional converter that reshapes the raw bytes first. PNG keeps
			/// transparency: formats with alpha or a palette use Bgra8888 Unpremul, and gray and
			/// RGB ones use Opaque. JPEG has no alpha, so gray formats become Gray8 and everything
			/// else Bgra8888 Opaque. Entries with no converter, such as Bgra32 and JPEG Gray8, pass
			/// their bytes as they are.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat>> toNativePixelFormatMap = new Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat>>
			{
				{BitmapEncodingFormat.Png, new BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat>
					{
						{ BitmapPixelFormat.BlackWhite, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.BlackWhiteToGray8, BitmapPixelFormatConverter.Gray8ToBgra32) },
						{ BitmapPixelFormat.Gray2, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Gray2ToGray8, BitmapPixelFormatConverter.Gray8ToBgra32) },
						{ BitmapPixelFormat.Gray4, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Gray4ToGray8, BitmapPixelFormatConverter.Gray8ToBgra32) },
						{ BitmapPixelFormat.Gray8, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Gray8ToBgra32 },
						{ BitmapPixelFormat.Gray16, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Gray16ToGray8, BitmapPixelFormatConverter.Gray8ToBgra32) },
						{ BitmapPixelFormat.Indexed1, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Indexed1ToBgra32 },
						{ BitmapPixelFormat.Indexed2, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Indexed2ToBgra32 },
						{ BitmapPixelFormat.Indexed4, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Indexed4ToBgra32 },
						{ BitmapPixelFormat.Indexed8, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Indexed8ToBgra32 },
						{ BitmapPixelFormat.Rgb24, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rb24Swap, BitmapPixelFormatConverter.Rgb24ToRgb32) },
						{ BitmapPixelFormat.Bgra32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul) },
						{ BitmapPixelFormat.Pbgra32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Pbgra32ToBgra32 },
						{ BitmapPixelFormat.Rgb48, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgb48ToRgb24, BitmapPixelFormatConverter.Rb24Swap, BitmapPixelFormatConverter.Rgb24ToRgb32) },
						{ BitmapPixelFormat.Rgba64, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Prgba64, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Cmyk32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Cmyk32ToRgb32, BitmapPixelFormatConverter.Rb32Swap) }
					}
				},
				{BitmapEncodingFormat.Jpeg, new BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat>
					{
						{ BitmapPixelFormat.BlackWhite, new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.BlackWhiteToGray8 },
						{ BitmapPixelFormat.Gray2, new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.Gray2ToGray8 },
						{ BitmapPixelFormat.Gray4, new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.Gray4ToGray8 },
						{ BitmapPixelFormat.Gray8, new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque)},
						{ BitmapPixelFormat.Gray16, new SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.Gray16ToGray8 },
						{ BitmapPixelFormat.Indexed1, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed1ToBgra32 },
						{ BitmapPixelFormat.Indexed2, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed2ToBgra32 },
						{ BitmapPixelFormat.Indexed4, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed4ToBgra32 },
						{ BitmapPixelFormat.Indexed8, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed8ToBgra32 },
						{ BitmapPixelFormat.Rgb24, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rb24Swap, BitmapPixelFormatConverter.Rgb24ToRgb32) },
						{ BitmapPixelFormat.Bgra32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque) },
						{ BitmapPixelFormat.Pbgra32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Pbgra32ToBgra32 },
						{ BitmapPixelFormat.Rgb48, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgb48ToRgb24, BitmapPixelFormatConverter.Rb24Swap, BitmapPixelFormatConverter.Rgb24ToRgb32) },
						{ BitmapPixelFormat.Rgba64, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Prgba64, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						{ BitmapPixelFormat.Cmyk32, new SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Cmyk32ToRgb32, BitmapPixelFormatConverter.Rb32Swap) }
					}
				}
			};
			#endregion Fields

			#region Constructors

			internal SkiaBitmapEncoder(Stream stream, BitmapEncodingFormat encodingFormat) : base(stream, encodingFormat)
			{
			}
			#endregion Constructors

			#region BitmapEncoder Members

			protected override IDictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat>> ToNativePixelFormatMap => toNativePixelFormatMap;

			/// <summary>
			/// Bytes per pixel times 8, the same value the decoder gets with a shift by 3.
			/// </summary>
			protected override int GetBitsPerPixel(SKPixelFormat pixelFormat) => pixelFormat.ColorType.GetBytesPerPixel() * 8;

			/// <summary>
			/// sourcePixelFormat describes the bytes in buffer as they stand, and
			/// destinationPixelFormat is the format handed to Encode. The frame's ICC profile, if
			/// it parses, is attached to the image info as its color space.
			/// </summary>
			protected override void WriteFrameNative(BitmapFrame bitmapFrame, ArraySegment<byte> buffer, SKPixelFormat sourcePixelFormat, SKPixelFormat destinationPixelFormat)
			{
				var info = new SKImageInfo(bitmapFrame.Width, bitmapFrame.Height, sourcePixelFormat.ColorType, sourcePixelFormat.AlphaType, CreateColorProfile(bitmapFrame.ColorProfile));

				using (BitmapProcessorImpl.PinBuffer(buffer.Array, buffer.Offset, out var ptr))
				using (var sourcePixmap = new SKPixmap(
					info,
					ptr,
					BitmapPixelFormatExtensions.GetStride(sourcePixelFormat.ColorType.GetBytesPerPixel() * 8, bitmapFrame.Width)))
				{
					// When the formats differ, for example Bgra8888 Unpremul into Bgra8888 Opaque,
					// Skia converts into a temporary buffer and that buffer is encoded instead.
					if (destinationPixelFormat != sourcePixelFormat)
					{
						// Stride is computed from the destination color type, whose bytes per
						// pixel can differ from the source's.
						var tempStride = BitmapPixelFormatExtensions.GetStride(destinationPixelFormat.ColorType.GetBytesPerPixel() * 8, bitmapFrame.Width);
						var tempBuffer = new byte[tempStride * bitmapFrame.Height];

						using (BitmapProcessorImpl.PinBuffer(tempBuffer, 0, out var tempPtr))
						using (var destinationPixmap = new SKPixmap(
							info.WithColorType(destinationPixelFormat.ColorType).WithAlphaType(destinationPixelFormat.AlphaType), tempPtr, tempStride))
						{
							// If ReadPixels refuses the conversion, control falls through and the
							// unconverted source pixmap is encoded.
							if (sourcePixmap.ReadPixels(destinationPixmap))
							{
								Encode(destinationPixmap, this.EncodingFormat, this.Stream);
								return;
							}
						}
					}

					Encode(sourcePixmap, this.EncodingFormat, this.Stream);
				}
			}

			/// <summary>
			/// Returns null for a missing profile or one Skia cannot parse; the image info then
			/// carries no color space.
			/// </summary>
			private static SKColorSpace CreateColorProfile(byte[] colorProfile)
			{
				if (colorProfile == null)
					return null;

				var iccProfile = SKColorSpaceIccProfile.Create(colorProfile);

				if (iccProfile is null)
					return null;

				return SKColorSpace.CreateIcc(iccProfile);
			}

			/// <summary>
			/// Only Jpeg and Png are handled, matching encodingFormatMap, and both use Skia's
			/// default encoder options; any other format throws NotSupportedException.
			/// </summary>
			private static void Encode(SKPixmap pixmap, BitmapEncodingFormat encodingFormat, Stream stream)
			{
				switch (encodingFormat)
				{
					case BitmapEncodingFormat.Jpeg:
						pixmap.Encode(stream, SKJpegEncoderOptions.Default);
						break;

					case BitmapEncodingFormat.Png:
						pixmap.Encode(stream, SKPngEncoderOptions.Default);
						break;

					default:
						throw new NotSupportedException();
				}
			}
			#endregion BitmapEncoder Members
		}
		#endregion SkiaBitmapEncoder

		#endregion Classes
	}
}
