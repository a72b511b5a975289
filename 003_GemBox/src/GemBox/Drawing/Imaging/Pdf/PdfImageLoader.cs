/*
 * Loads one frame of an encoded picture into a PDF image, writing the pixels as zlib-compressed
 * streams with optional row prediction. Load first tries a specialized decoder for PNG, JPEG or
 * JPEG 2000. If that declines or throws, the bitmap processor decodes the stream and calls back
 * into the private Load. That overload picks a handler by pixel format, and each handler sets the
 * color space and bits per component, reads pixels through an optional format converter and hands
 * the buffer to WriteData. Alpha becomes either a soft mask or a 1-bit mask, depending on the
 * version and the options.
 */
using System;
using System.Buffers;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GemBox.Compression;
using GemBox.Drawing.Imaging.Jpeg;
using GemBox.Drawing.Imaging.Jpeg2000;
using GemBox.Drawing.Imaging.PixelConverters;

namespace GemBox.Drawing.Imaging.Pdf
{
	internal static class PdfImageLoader
	{
		/// <summary>
		/// Returns true after loading through either path. Exceptions from the specialized attempt
		/// are swallowed, but any thrown by the fallback decode reach the caller. A null pool means
		/// the shared pool.
		/// </summary>
		public static bool Load(IPdfImage image, Stream stream, IPdfImageLoadOptions options, BitmapProcessor bitmapProcessor, ArrayPool<byte>? arrayPool = null)
		{
			arrayPool ??= ArrayPool<byte>.Shared;

			try
			{
				IPdfSpecializedBitmapDecoder? bitmapDecoder = CreateSpecializedDecoder(stream);
				if (TryLoadFromSpecializedDecoder(image, bitmapDecoder, options, arrayPool))
					return true;
			}
			catch
			{
				// Ignore and load with any decoder.
			}

			// The lambda is static and cannot capture, so the image, options and pool travel in
			// the tuple given to Decode and come back as its second parameter.
			return bitmapProcessor.Decode(stream, (image, options, arrayPool), static (bitmapDecoder, parameter) => Load(parameter.image, bitmapDecoder, parameter.options, parameter.arrayPool));
		}

		public static IPdfSpecializedBitmapDecoder? CreateSpecializedDecoder(Stream stream)
		{
			// The format is sniffed from the stream header. Formats other than PNG, JPEG and JPEG
			// 2000 give null, which makes Load fall back to the generic decode.
			switch (BitmapDecoder.GetEncodingFormat(stream, out string header))
			{
				case BitmapEncodingFormat.Png: return new PngBitmapDecoder(stream);
				case BitmapEncodingFormat.Jpeg: return new JpegBitmapDecoder(stream);
				case BitmapEncodingFormat.Jpeg2000: return new Jpeg2000BitmapDecoder(stream, useJpx: header == "ÿOÿQ");
				default: return null;
			}
		}

		/// <summary>
		/// Declines when there is no decoder, when its MinPdfVersion is 0, when the requested
		/// version is below that minimum, or when the frame index cannot be selected. The pixel
		/// size is set before Read, and metadata is copied only when SetMetadata is on and the
		/// decoder has any.
		/// </summary>
		private static bool TryLoadFromSpecializedDecoder(IPdfImage image, IPdfSpecializedBitmapDecoder? bitmapDecoder, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			if (bitmapDecoder == null || bitmapDecoder.MinPdfVersion == 0 || options.Version < bitmapDecoder.MinPdfVersion)
				return false;

			if (!bitmapDecoder.SetFrame(options.FrameIndex))
				return false;

			int width = bitmapDecoder.Width;
			int height = bitmapDecoder.Height;
			image.SetPixelSize(width, height);

			bitmapDecoder.Read(image, options, arrayPool);

			byte[]? xmpMetadata = bitmapDecoder.XmpMetadata;
			if (options.SetMetadata && xmpMetadata != null)
				image.SetMetadata(xmpMetadata);

			// Size in points is pixels divided by dots per inch times 72, so 300 pixels at 150 DPI
			// give 144 points. A NaN resolution on either axis leaves the size unset.
			double resolutionX = bitmapDecoder.DpiX;
			double resolutionY = bitmapDecoder.DpiY;
			if (!double.IsNaN(resolutionX) && !double.IsNaN(resolutionY))
			{
				double pixelPointX = width / resolutionX * 72;
				double pixelPointY = height / resolutionY * 72;
				image.SetSize(pixelPointX, pixelPointY);
			}

			return true;
		}

		/// <summary>
		/// Returns true whenever it finishes, and errors surface as exceptions. Reset runs first
		/// because a failed specialized attempt may already have set the pixel size or written data
		/// into the same image.
		/// </summary>
		private static bool Load(IPdfImage image, BitmapDecoder bitmapDecoder, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			image.Reset();

			BitmapFrame bitmapFrame = bitmapDecoder.Frames[options.FrameIndex];
			int width = bitmapFrame.Width;
			int height = bitmapFrame.Height;
			image.SetPixelSize(width, height);

			BitmapPixelFormat pixelFormat = bitmapFrame.PixelFormat;
			switch (pixelFormat)
			{
				case BitmapPixelFormat.BlackWhite:
				case BitmapPixelFormat.Gray2:
				case BitmapPixelFormat.Gray4:
				case BitmapPixelFormat.Gray8:
					LoadGray(image, bitmapFrame, pixelFormat, arrayPool);
					break;

				case BitmapPixelFormat.Gray16:
					LoadGray16(image, bitmapFrame, options, arrayPool);
					break;

				case BitmapPixelFormat.Indexed1:
				case BitmapPixelFormat.Indexed2:
				case BitmapPixelFormat.Indexed4:
				case BitmapPixelFormat.Indexed8:
					LoadIndexed(image, bitmapFrame, pixelFormat, options, arrayPool);
					break;

				case BitmapPixelFormat.Rgb24:
					LoadRgb(image, bitmapFrame, arrayPool);
					break;

				case BitmapPixelFormat.Bgra32:
				case BitmapPixelFormat.Pbgra32:
					LoadBgra(image, bitmapFrame, pixelFormat, options, arrayPool);
					break;

				case BitmapPixelFormat.Rgb48:
					LoadRgb48(image, bitmapFrame, options, arrayPool);
					break;

				case BitmapPixelFormat.Rgba64 or BitmapPixelFormat.Prgba64:
					LoadRgba64(image, bitmapFrame, pixelFormat, options, arrayPool);
					break;

				case BitmapPixelFormat.Cmyk32:
					LoadCmyk(image, bitmapFrame, arrayPool);
					break;

				// Formats with no case of their own are requested as Bgra32 and handled like RGB
				// with alpha.
				default:
					LoadBgra(image, bitmapFrame, BitmapPixelFormat.Bgra32, options, arrayPool);
					break;
			}

			double resolutionX = bitmapFrame.DpiX;
			double resolutionY = bitmapFrame.DpiY;
			if (!double.IsNaN(resolutionX) && !double.IsNaN(resolutionY))
			{
				double pixelPointX = width / resolutionX * 72;
				double pixelPointY = height / resolutionY * 72;
				image.SetSize(pixelPointX, pixelPointY);
			}

			return true;
		}

		private static void LoadGray(IPdfImage image, BitmapFrame bitmapFrame, BitmapPixelFormat pixelFormat,ArrayPool<byte> arrayPool )
		{
			image.SetColorSpace(ColorSpaceType.Gray, null, bitmapFrame.ColorProfile);
			int bitsPerComponent = pixelFormat.GetBitsPerPixel();
			image.SetBitsPerComponent(bitsPerComponent);

			// Depths below 8 bits are written with predictor 1, meaning no row filter, and 8-bit
			// data with predictor 15. The frame's own format is requested with no converter.
			bitmapFrame.ReadPixels(buffer => WriteData(image, buffer, bitmapFrame.Height, bitsPerComponent < 8 ? 1 : 15, bitmapFrame.Width, 1, bitsPerComponent), pixelFormat, null, default, arrayPool);
		}

		private static void LoadGray16(IPdfImage image, BitmapFrame bitmapFrame, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			// From version 15 the 16-bit samples are kept, each passing through EndiannessSwap16
			// on read. Earlier versions re-read the frame as 8-bit gray.
			if (options.Version >= 15)
			{
				image.SetColorSpace(ColorSpaceType.Gray, null, bitmapFrame.ColorProfile);
				image.SetBitsPerComponent(16);

				bitmapFrame.ReadPixels(buffer => WriteData(image, buffer, bitmapFrame.Height, 15, bitmapFrame.Width, 1, 16), BitmapPixelFormat.Gray16, BitmapPixelFormatConverter.EndiannessSwap16, default, arrayPool);
			}
			else
			{
				LoadGray(image, bitmapFrame, BitmapPixelFormat.Gray8, arrayPool);
			}
		}

		private static void LoadIndexed(IPdfImage image, BitmapFrame bitmapFrame, BitmapPixelFormat pixelFormat, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			// Indexed formats are expected to carry a palette here.
			Color[] palette = bitmapFrame.Palette!;

			bool isPaletteTransparent = false;
			// Builds one alpha byte per palette entry, using 255 for colors that give no ARGB
			// value, and notes whether any entry is not fully opaque. That flag picks the read
			// converter and the branch taken in the callback.
			byte[] paletteAlpha = Array.ConvertAll(palette, c =>
			{
				if (c.TryGetArgb(out byte a, out _, out _, out _))
				{
					if (a != 255)
						isPaletteTransparent = true;

					return a;
				}
				else
				{
					return (byte)255;
				}
			});

			int bitsPerComponent = pixelFormat.GetBitsPerPixel();
			bitmapFrame.ReadPixels(buffer =>
			{
				int width = bitmapFrame.Width;
				int height = bitmapFrame.Height;

				if (isPaletteTransparent)
				{
					// With the transparency converter, the buffer holds the packed indices first
					// and then one 8-bit index per pixel starting at maskOffset.
					int maskOffset = buffer.Offset + BitmapPixelFormatExtensions.GetStride(bitsPerComponent, width) * height;
					if (options.Version >= 14 && options.AllowTransparency)
					{
						image.SetColorSpace(ColorSpaceType.Indexed, palette, bitmapFrame.ColorProfile);
						image.SetBitsPerComponent(bitsPerComponent);

						// The 8-bit index plane is overwritten in place with each pixel's palette
						// alpha and written as an 8-bit soft mask of width * height bytes.
						new Indexed8ToA8Converter(paletteAlpha).Convert(buffer.Array!, maskOffset, width, height);
						IPdfImage smaskImage = image.SetSoftMask(bitsPerComponent: 8);
						WriteData(smaskImage, new ArraySegment<byte>(buffer.Array!, maskOffset, width * height), height, 15, width, 1, 8);
					}
					else
					{
						// Without soft masks, the converter gets the backdrop color (white when
						// none is set) and yields a converted palette. That palette replaces the
						// original only when a backdrop color was supplied.
						var indexed8ToA1Converter = new Indexed8ToA1Converter(palette, paletteAlpha, options.BackdropColor ?? Colors.White);
						indexed8ToA1Converter.Convert(buffer.Array!, maskOffset, width, height);

						Color[] convertedPalette = indexed8ToA1Converter.Palette;
						image.SetColorSpace(ColorSpaceType.Indexed, options.BackdropColor.HasValue ? convertedPalette : palette, bitmapFrame.ColorProfile);
						image.SetBitsPerComponent(bitsPerComponent);

						// The 1-bit mask is written without prediction, and only when the
						// converter reports that one is needed.
						if (indexed8ToA1Converter.HasMask)
						{
							ArraySegment<byte> maskBuffer = new ArraySegment<byte>(buffer.Array!, maskOffset, BitmapPixelFormatExtensions.GetStride(1, width) * height);
							WriteData(image.SetMask(), maskBuffer, height, 1, width, 1, 1);
						}
					}
				}
				else
				{
					image.SetColorSpace(ColorSpaceType.Indexed, palette, bitmapFrame.ColorProfile);
					image.SetBitsPerComponent(bitsPerComponent);
				}

				// The color indices at the start of the buffer are written in every branch.
				// WriteData's length covers only this packed plane, so the trailing index copy is
				// left out.
				WriteData(image, buffer, height, bitsPerComponent < 8 ? 1 : 15, width, 1, bitsPerComponent);
			}, pixelFormat, isPaletteTransparent ? new IndexedToIndexedAndIndexed8Converter(bitsPerComponent) : null, default, arrayPool);
		}

		private static void LoadRgb(IPdfImage image, BitmapFrame bitmapFrame, ArrayPool<byte> arrayPool)
		{
			image.SetColorSpace(ColorSpaceType.Rgb, null, bitmapFrame.ColorProfile);
			image.SetBitsPerComponent(8);

			bitmapFrame.ReadPixels(buffer => WriteData(image, buffer, bitmapFrame.Height, 15, bitmapFrame.Width, 3, 8), BitmapPixelFormat.Rgb24, null, default, arrayPool);
		}

		private static void LoadBgra(IPdfImage image, BitmapFrame bitmapFrame, BitmapPixelFormat pixelFormat, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			image.SetColorSpace(ColorSpaceType.Rgb, null, bitmapFrame.ColorProfile);
			image.SetBitsPerComponent(8);

			// Soft masks need version 14 or higher and AllowTransparency. Otherwise the pixels go
			// through the backdrop-and-1-bit-mask converter.
			bool useSoftMask = options.Version >= 14 && options.AllowTransparency;
			BitmapPixelFormatConverter pixelFormatConverter;
			Rgba32ToRgb24WithBackdropColorAndA1Converter? rgba32ToRgb24WithBackdropColorAndA1Converter = null;
			if (useSoftMask)
			{
				// This chain does not un-premultiply Pbgra32 colors; instead, the soft mask is
				// marked with SetMatte below.
				pixelFormatConverter = BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rb32Swap, BitmapPixelFormatConverter.Rgba32ToRgb24AndA8);
			}
			else
			{
				// Premultiplied input is first turned into straight Bgra32. For plain Bgra32 the
				// pre-converter is null.
				BitmapPixelFormatConverter preConverter = pixelFormat == BitmapPixelFormat.Pbgra32 ? BitmapPixelFormatConverter.Pbgra32ToBgra32 : null!;
				BitmapPixelFormatConverter converter = BitmapPixelFormatConverter.Rb32Swap;
				rgba32ToRgb24WithBackdropColorAndA1Converter = new Rgba32ToRgb24WithBackdropColorAndA1Converter(options.BackdropColor.HasValue, options.BackdropColor ?? default);

				pixelFormatConverter = BitmapPixelFormatConverter.Compose(preConverter, converter, rgba32ToRgb24WithBackdropColorAndA1Converter);
			}

			bitmapFrame.ReadPixels(buffer =>
			{
				int width = bitmapFrame.Width;
				int height = bitmapFrame.Height;
				// The mask data starts 4 * width * height bytes in, past the room the 32-bit
				// pixels took. For a 10 x 2 image that is byte 80, and a soft mask spans 20 bytes.
				int maskOffset = buffer.Offset + 4 * width * height;

				if (useSoftMask)
				{
					IPdfImage smaskImage = image.SetSoftMask(bitsPerComponent: 8);
					WriteData(smaskImage, new ArraySegment<byte>(buffer.Array!, maskOffset, width * height), height, 15, width, 1, 8);
					if (pixelFormat == BitmapPixelFormat.Pbgra32)
						smaskImage.SetMatte();
				}
				else if (rgba32ToRgb24WithBackdropColorAndA1Converter!.HasMask)
				{
					WriteData(image.SetMask(), new ArraySegment<byte>(buffer.Array!, maskOffset, BitmapPixelFormatExtensions.GetStride(1, width) * height), height, 1, width, 1, 1);
				}

				WriteData(image, buffer, height, 15, width, 3, 8);
			}, pixelFormat, pixelFormatConverter, default, arrayPool);
		}

		private static void LoadRgb48(IPdfImage image, BitmapFrame bitmapFrame, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			// Below version 15 the frame is re-read as 8-bit RGB through LoadRgb.
			if (options.Version >= 15)
			{
				image.SetColorSpace(ColorSpaceType.Rgb, null, bitmapFrame.ColorProfile);
				image.SetBitsPerComponent(16);

				bitmapFrame.ReadPixels(buffer => WriteData(image, buffer, bitmapFrame.Height, 15, bitmapFrame.Width, 3, 16), BitmapPixelFormat.Rgb48, BitmapPixelFormatConverter.EndiannessSwap48, default, arrayPool);
			}
			else
			{
				LoadRgb(image, bitmapFrame, arrayPool);
			}
		}

		private static void LoadRgba64(IPdfImage image, BitmapFrame bitmapFrame, BitmapPixelFormat pixelFormat, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			// Below version 15, or without transparency allowed, the frame is reduced to 8-bit
			// Bgra32 handling.
			if (options.Version >= 15 && options.AllowTransparency)
			{
				image.SetColorSpace(ColorSpaceType.Rgb, null, bitmapFrame.ColorProfile);
				image.SetBitsPerComponent(16);

				bitmapFrame.ReadPixels(buffer =>
				{
					int width = bitmapFrame.Width;
					int height = bitmapFrame.Height;
					IPdfImage smaskImage = image.SetSoftMask(bitsPerComponent: 16);
					// The 16-bit alpha plane starts 8 * width * height bytes in and takes 2 bytes
					// per pixel. For a 10 x 2 image that is bytes 160 to 199.
					WriteData(smaskImage, new ArraySegment<byte>(buffer.Array!, buffer.Offset + 8 * width * height, 2 * width * height), height, 15, width, 1, 16);
					if (pixelFormat == BitmapPixelFormat.Prgba64)
						smaskImage.SetMatte();

					WriteData(image, buffer, height, 15, width, 3, 16);
				}, pixelFormat, BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.EndiannessSwap64, BitmapPixelFormatConverter.Rgba64ToRgb48AndA16), default, arrayPool);
			}
			else
			{
				LoadBgra(image, bitmapFrame, BitmapPixelFormat.Bgra32, options, arrayPool);
			}
		}

		private static void LoadCmyk(IPdfImage image, BitmapFrame bitmapFrame, ArrayPool<byte> arrayPool)
		{
			// A profile whose header declares a color space other than CMYK is dropped, so the
			// image gets none. A missing profile stays null.
			byte[]? iccProfile = bitmapFrame.ColorProfile;
			if (iccProfile != null)
			{
				var header = new ICCProfileHeader(iccProfile);
				if (header.DataColorSpaceType != ColorSpaceType.Cmyk)
					iccProfile = null; // Invalid ICC profile.
			}

			image.SetColorSpace(ColorSpaceType.Cmyk, null, iccProfile);
			image.SetBitsPerComponent(8);

			bitmapFrame.ReadPixels(buffer => WriteData(image, buffer, bitmapFrame.Height, 15, bitmapFrame.Width, 4, 8), BitmapPixelFormat.Cmyk32, null, default, arrayPool);
		}

		/// <summary>
		/// Compresses exactly height rows, each GetStride(colors * bitsPerComponent, columns)
		/// bytes, so planes stored after that length are excluded. Predictor 1 or lower writes rows
		/// straight to the zlib stream, and higher values put a PNG filter stream in front. Each
		/// wrapper is created with leaveOpen false, so disposing the outer stream closes the zlib
		/// stream and the image's output stream.
		/// </summary>
		private static void WriteData(IPdfImage image, ArraySegment<byte> buffer, int height, int predictor, int columns, int colors, int bitsPerComponent)
		{
			int length = height * BitmapPixelFormatExtensions.GetStride(colors * bitsPerComponent, columns);

			var zLibStream = new ZLibWriteOnlyStream(new ZLibHeader(8, 7, false, 2, 0u), image.OpenWriteFlateDecode(predictor, columns, colors, bitsPerComponent), leaveOpen: false);
			using (Stream stream = predictor <= 1 ? zLibStream : new PngFilterWriteOnlyStream((PngFilterType) (byte) predictor, colors, bitsPerComponent, columns, zLibStream, leaveOpen: false))
				stream.Write(buffer.Array!, buffer.Offset, length);
		}

		/// <summary>
		/// Reads indexed pixels while keeping both the packed indices and a copy expanded to one
		/// byte per pixel; each row's stride grows by width bytes to hold the copy.
		/// </summary>
		private sealed class IndexedToIndexedAndIndexed8Converter : BitmapPixelFormatConverter
		{
			private readonly int bitsPerPixel;

			public IndexedToIndexedAndIndexed8Converter(int bitsPerPixel)
			{
				this.bitsPerPixel = bitsPerPixel;
			}

			public override int GetStride(int width) => BitmapPixelFormatExtensions.GetStride(this.bitsPerPixel, width) + width;

			public override void Convert(byte[] p, int offset, int width, int height)
			{
				// The packed plane is copied directly after itself, and the copy is then expanded
				// to 8-bit indices in place. At 8 bits the copy already is that plane, so no
				// converter runs.
				int bufferLength = BitmapPixelFormatExtensions.GetStride(this.bitsPerPixel, width) * height;
				Buffer.BlockCopy(p, offset, p, offset + bufferLength, bufferLength);

				BitmapPixelFormatConverter? pixelFormatConverter = this.bitsPerPixel switch
				{
					1 => BitmapPixelFormatConverter.Indexed1ToIndexed8,
					2 => BitmapPixelFormatConverter.Indexed2ToIndexed8,
					4 => BitmapPixelFormatConverter.Indexed4ToIndexed8,
					8 => null,
					_ => null,
				};

				pixelFormatConverter?.Convert(p, offset + bufferLength, width, height);
			}
		}
	}
}
