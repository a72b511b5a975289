/*
 * Encodes raster frames to PNG or JPEG with SkiaSharp. Static tables give, per output format and
 * source PixelFormat3, the Skia colour/alpha layout to use and an optional converter, often
 * several chained with Combine. FormatTable exposes these tables to EncoderBase. WritePixels wraps
 * the supplied bytes in a Skia pixmap and converts them when the requested layout differs. It then
 * encodes to the stream and format from OpenStream and OpenReader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SkiaSharp;
#pragma warning disable CA2000

partial class LibraryCodecImpl
{
	private sealed class PixelFormatConverter : EncoderBase<ColorFormat>
	{
		/// <summary>
		/// Only PNG and JPEG keys exist; the outer IsSupportedFormat checks this dictionary, so it
		/// controls which formats the codec opens and saves.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<ImageFormat3, SKEncodedImageFormat> StreamTypeToEncodedImageFormat = new Dictionary<ImageFormat3, SKEncodedImageFormat>
		{
			{ ImageFormat3.Png,	SKEncodedImageFormat.Png },
			{ ImageFormat3.Jpeg,	SKEncodedImageFormat.Jpeg }
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<ImageFormat3, ResourceMap<PixelFormat3, ColorFormat>> FormatsByImageFormat;

		static PixelFormatConverter()
		{
			Dictionary<ImageFormat3, ResourceMap<PixelFormat3, ColorFormat>> formats = new Dictionary<ImageFormat3, ResourceMap<PixelFormat3, ColorFormat>>();

			// PNG keeps alpha: indexed and alpha-bearing sources become unpremultiplied Bgra8888,
			// while grey and RGB sources become opaque Bgra8888. Sub-8-bit and 16-bit grey are
			// first converted to Gray8 and then expanded. Premultiplied sources are
			// unpremultiplied.
			ResourceMap<PixelFormat3, ColorFormat> png = new ResourceMap<PixelFormat3, ColorFormat>();
			png.AddEntry(PixelFormat3.BlackWhite,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.FromBlackWhite, PixelConverter2.FromGray8));
			png.AddEntry(PixelFormat3.Gray2,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.FromGray2, PixelConverter2.FromGray8));
			png.AddEntry(PixelFormat3.Gray4,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.FromGray4, PixelConverter2.FromGray8));
			png.AddEntry(PixelFormat3.Gray8,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.FromGray8);
			png.AddEntry(PixelFormat3.Gray16,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.FromGray16, PixelConverter2.FromGray8));
			png.AddEntry(PixelFormat3.Indexed1,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.FromIndexed1);
			png.AddEntry(PixelFormat3.Indexed2,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.FromIndexed2);
			png.AddEntry(PixelFormat3.Indexed4,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.FromIndexed4);
			png.AddEntry(PixelFormat3.Indexed8,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.FromIndexed8);
			png.AddEntry(PixelFormat3.Rgb24,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.RgbToRgba, PixelConverter2.SwapRedBlue));
			png.AddEntry(PixelFormat3.Bgra32,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul));
			png.AddEntry(PixelFormat3.Pbgra32,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.Unpremultiply);
			png.AddEntry(PixelFormat3.Rgb48,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.Rgb48ToRgb24, PixelConverter2.RgbToRgba, PixelConverter2.SwapRedBlue));
			png.AddEntry(PixelFormat3.Rgba64,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.Combine(PixelConverter2.Rgba64ToRgba32, PixelConverter2.RgbaToBgra));
			png.AddEntry(PixelFormat3.Prgba64,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Unpremul),	PixelConverter2.Combine(PixelConverter2.Unpremultiply64, PixelConverter2.Rgba64ToRgba32, PixelConverter2.RgbaToBgra));
			png.AddEntry(PixelFormat3.Cmyk32,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.CmykToRgba, PixelConverter2.RgbaToBgra));
			formats.Add(ImageFormat3.Png, png);

			// JPEG has no alpha, so every entry is Opaque. Grey sources stay single-channel Gray8
			// (Gray8 itself needs no converter). Bgra32 bytes pass unchanged, with the alpha
			// channel ignored by the opaque layout.
			ResourceMap<PixelFormat3, ColorFormat> jpeg = new ResourceMap<PixelFormat3, ColorFormat>();
			jpeg.AddEntry(PixelFormat3.BlackWhite,	new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque),		PixelConverter2.FromBlackWhite);
			jpeg.AddEntry(PixelFormat3.Gray2,		new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque),		PixelConverter2.FromGray2);
			jpeg.AddEntry(PixelFormat3.Gray4,		new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque),		PixelConverter2.FromGray4);
			jpeg.AddEntry(PixelFormat3.Gray8,		new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque));
			jpeg.AddEntry(PixelFormat3.Gray16,	new ColorFormat(SKColorType.Gray8, SKAlphaType.Opaque),		PixelConverter2.FromGray16);
			jpeg.AddEntry(PixelFormat3.Indexed1,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.FromIndexed1);
			jpeg.AddEntry(PixelFormat3.Indexed2,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.FromIndexed2);
			jpeg.AddEntry(PixelFormat3.Indexed4,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.FromIndexed4);
			jpeg.AddEntry(PixelFormat3.Indexed8,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.FromIndexed8);
			jpeg.AddEntry(PixelFormat3.Rgb24,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.RgbToRgba, PixelConverter2.SwapRedBlue));
			jpeg.AddEntry(PixelFormat3.Bgra32,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque));
			jpeg.AddEntry(PixelFormat3.Pbgra32,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Unpremultiply);
			jpeg.AddEntry(PixelFormat3.Rgb48,		new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.Rgb48ToRgb24, PixelConverter2.RgbToRgba, PixelConverter2.SwapRedBlue));
			jpeg.AddEntry(PixelFormat3.Rgba64,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.Rgba64ToRgba32, PixelConverter2.RgbaToBgra));
			jpeg.AddEntry(PixelFormat3.Prgba64,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.Unpremultiply64, PixelConverter2.Rgba64ToRgba32, PixelConverter2.RgbaToBgra));
			jpeg.AddEntry(PixelFormat3.Cmyk32,	new ColorFormat(SKColorType.Bgra8888, SKAlphaType.Opaque),		PixelConverter2.Combine(PixelConverter2.CmykToRgba, PixelConverter2.RgbaToBgra));
			formats.Add(ImageFormat3.Jpeg, jpeg);

			FormatsByImageFormat = formats;
		}

		internal PixelFormatConverter(EncodeJob imgDataObjCore) : base(imgDataObjCore)
		{
		}

		protected override IDictionary<ImageFormat3, ResourceMap<PixelFormat3, ColorFormat>> FormatTable => FormatsByImageFormat;

		/// <summary>
		/// Derived from Skia's bytes per pixel, e.g. Bgra8888 4 bytes → 32 bits, Gray8 1 byte → 8
		/// bits.
		/// </summary>
		protected override int GetBitsPerPixel(ColorFormat formatValue)
		{
			return formatValue.ColorType.GetBytesPerPixel() * 8;
		}

		/// <summary>
		/// The pixmap uses the frame's size, the source layout and an ICC colour space when the
		/// frame carries one.
		/// </summary>
		protected override void WritePixels(RasterImageFrame dataSrc, ArraySegment<byte> srcBytes,
			ColorFormat srcValue, ColorFormat desValue, PixelFormat3 dataType)
		{
			var imageInfo = new SKImageInfo(dataSrc.GetPixelWidth(), dataSrc.GetPixelHeight(),
				srcValue.ColorType, srcValue.AlphaType,
				GetColorSpace(dataSrc.GetRawData()));

			// Pinning stops the garbage collector moving the array while Skia reads through the
			// raw pointer; the pin is released when the method ends.
			using var srcX = PinnedBuffer.Pin(srcBytes.Array!, srcBytes.Offset, out nint srcDataX);

			using var srcPixmap = new SKPixmap(imageInfo, srcDataX, PixelFormatExtensions.ComputeStride(srcValue.ColorType.GetBytesPerPixel() * 8, imageInfo.Width));

			// When the layouts differ, ReadPixels converts into a new buffer of desRowBytes×height
			// and that buffer is encoded. If ReadPixels fails, or the layouts already match, the
			// source pixmap is encoded as is.
			if (desValue != srcValue)
			{
				int desRowBytes = PixelFormatExtensions.ComputeStride(desValue.ColorType.GetBytesPerPixel() * 8, imageInfo.Width);

				using var desX = PinnedBuffer.Pin(new byte[desRowBytes * imageInfo.Height], 0, out nint desData);

				using var desPixmap = new SKPixmap(imageInfo.WithColorType(desValue.ColorType)
						.WithAlphaType(desValue.AlphaType), desData, desRowBytes);

				if (srcPixmap.ReadPixels(desPixmap))
				{
					EncodePixelsOfSKPixmap(desPixmap, this.OpenReader(), this.OpenStream());
					return;
				}
			}

			EncodePixelsOfSKPixmap(srcPixmap, this.OpenReader(), this.OpenStream());
		}

		/// <summary>
		/// A missing profile, or one Skia cannot parse, gives null, so the pixmap has no colour
		/// space attached.
		/// </summary>
		private static SKColorSpace? GetColorSpace(byte[]? customSrcIccProfile)
		{
			if (customSrcIccProfile is null)
				return null;

			SKColorSpaceIccProfile? iccProfile = SKColorSpaceIccProfile.Create(customSrcIccProfile);

			return (iccProfile is null) ? null : SKColorSpace.CreateIcc(iccProfile);
		}

		/// <summary>
		/// Picks Skia's JPEG or PNG encoder with default options; any other format throws
		/// NotSupportedException.
		/// </summary>
		private static void EncodePixelsOfSKPixmap(SKPixmap pixmap, ImageFormat3 outputFormat, Stream outputStream)
		{
			if (outputFormat == ImageFormat3.Jpeg)
			{
				pixmap.Encode(outputStream, SKJpegEncoderOptions.Default);
			}
			else if (outputFormat == ImageFormat3.Png)
			{
				pixmap.Encode(outputStream, SKPngEncoderOptions.Default);
			}
			else
			{
				throw new NotSupportedException();
			}
		}
	}
}
