/*
 * Writes a PNG into a PDF image object for IPdfSpecializedBitmapDecoder. Read chooses a path by
 * color type and bit depth. When the Version can hold the format, the compressed IDAT bytes are
 * copied through unchanged. Below Version 15, 16-bit data is cut to 8 bits. At Version 14 or
 * higher with transparency allowed, alpha is split into a soft-mask image; otherwise it becomes a
 * 1-bit mask, with partial alpha blended over a backdrop. Each path sets color space, bits per
 * component, intent and color key before streaming data, and pooled buffers are returned in
 * finally blocks.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Compression;
using GemBox.Drawing.Imaging.Pdf;
using GemBox.Drawing.Imaging.PixelConverters;
using GemBox.Drawing.Imaging.Pixels;
using GemBox.Drawing.Imaging.Png;
using GemBox.IO;

namespace GemBox.Drawing.Imaging
{
	internal sealed partial class PngBitmapDecoder : BitmapDecoder<PngPixelFormat>, IPdfSpecializedBitmapDecoder
	{
		public bool CanReadPixels { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfSpecializedBitmapDecoder.MinPdfVersion => minPdfVersion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfSpecializedBitmapDecoder.Width => width;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfSpecializedBitmapDecoder.Height => height;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double IPdfSpecializedBitmapDecoder.DpiX => dpiX;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double IPdfSpecializedBitmapDecoder.DpiY => dpiY;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		byte[] IPdfSpecializedBitmapDecoder.XmpMetadata => null;

		bool IPdfSpecializedBitmapDecoder.SetFrame(int frameIndex) => frameIndex == 0;

		/// <summary>
		/// Returns the iCCP data still compressed; the flag tells the caller it must be inflated.
		/// </summary>
		byte[] IPdfSpecializedBitmapDecoder.GetColorProfile(out bool isZlibCompressed)
		{
			isZlibCompressed = compressedColorProfile != null;
			return compressedColorProfile;
		}

		/// <summary>
		/// The rendering intent is set only when there is no ICC profile, and a color key only when
		/// one is given.
		/// </summary>
		private static void SetColorSpaceBitsPerComponentIntentAndMaskColor(IPdfImage image,
			ColorSpaceType colorSpaceType, Color[] palette, byte[] compressedColorProfile, int bitsPerComponent,
			ColorRenderingIntent? renderingIntent, int[] maskColor)
		{
			image.SetColorSpace(colorSpaceType, palette, compressedColorProfile, compressedColorProfile != null);
			image.SetBitsPerComponent(bitsPerComponent);

			if (renderingIntent.HasValue && compressedColorProfile == null)
				image.SetIntent(renderingIntent.GetValueOrDefault());

			if (maskColor != null)
				image.SetMaskColor(maskColor);
		}

		/// <summary>
		/// Passes the PNG's compressed bytes through unchanged. The IDAT data joined together is
		/// one zlib stream of filtered rows, and the image stream is opened with the PNG filter
		/// type and the row layout (width, colors, bit depth) that match it. Moves Stream.Position.
		/// </summary>
		private void CopyData(IPdfImage image)
		{
			using var pngFilterWriteOnlyStream = image.OpenWriteFlateDecode((int)PngFilterType.Flate,
				width, pixelFormat.Colors, pixelFormat.BitDepth);

			foreach (var dataChunk in dataChunks)
			{
				Stream.Position = dataChunk.Offset + 8;
				Stream.CopyToCount(pngFilterWriteOnlyStream, dataChunk.Length);
			}
		}

		private void ReadGreyscale(int bitDepth, IPdfImage image)
		{
			SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Gray, null,
				compressedColorProfile, bitDepth, renderingIntent, maskColor);

			CopyData(image);
		}

		private void ReadGreyscale16(IPdfImage image)
		{
			SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Gray, null,
				compressedColorProfile, 16, renderingIntent, maskColor);

			CopyData(image);
		}

		/// <summary>
		/// Turns 16-bit gray into 8-bit for Versions below 15. The buffer holds the inflated,
		/// still-filtered data, L = (1 + 2 * width) * height bytes; width 10 and height 4 give 84.
		/// With a color key the buffer is doubled, so a copy can be defiltered in the upper half
		/// and compared there against real sample values to build a 1-bit mask. No color key is set
		/// on the image; transparency comes only from that mask.
		/// </summary>
		private void ReadGreyscale16Downscaled(IPdfImage image, ArrayPool<byte> arrayPool)
		{
			SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Gray, null,
				compressedColorProfile, 8, renderingIntent, null);

			int unfilteredGray8Stride = UnfilteredGray16ToUnfilteredGray8Converter.Instance.GetStride(width);
			int unfilteredGray8Length = checked(unfilteredGray8Stride * height);
			byte[] rentedBuffer = arrayPool.Rent(maskColor == null ? unfilteredGray8Length : checked(unfilteredGray8Length * 2));

			try
			{
				using (var pngFilterReadOnlyStream = OpenReadPixelsNativeUnfiltered())
					pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredGray8Length);

				if (maskColor != null)
				{
					// The copy must be taken before the lower half is reduced, because that
					// conversion overwrites it in place.
					Buffer.BlockCopy(rentedBuffer, 0, rentedBuffer, unfilteredGray8Length, unfilteredGray8Length);

					PngFilterReadOnlyStream.Read(rentedBuffer, unfilteredGray8Length, width, height,
						pixelFormat.Colors, pixelFormat.BitDepth);

					var gray16WithMaskColorToA1Converter = new Gray16WithMaskColorToA1Converter(maskColor[0]);
					gray16WithMaskColorToA1Converter.Convert(rentedBuffer, unfilteredGray8Length, width, height);

					if (gray16WithMaskColorToA1Converter.HasMask)
					{
						IPdfImage softMaskImage = image.SetMask();
						using var writeOnlyStream = new ZLibWriteOnlyStream(
							new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.None, -1, -1, -1));

						// Written only when at least one pixel matched the key.
						writeOnlyStream.Write(rentedBuffer, unfilteredGray8Length, BitmapPixelFormatExtensions.GetStride(1, width) * height);
					}
				}

				UnfilteredGray16ToUnfilteredGray8Converter.Instance.Convert(rentedBuffer, 0, width, height);

				using var zlibWriteOnlyStream = new ZLibWriteOnlyStream(
					new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 8));

				// (1 + width) * height is the size of the reduced filtered rows: 44 bytes for
				// width 10 and height 4.
				zlibWriteOnlyStream.Write(rentedBuffer, 0, (1 + width) * height);
			}
			finally
			{
				arrayPool.Return(rentedBuffer);
			}
		}

		private void ReadTruecolor(IPdfImage image)
		{
			SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Rgb, null,
				compressedColorProfile, 8, renderingIntent, maskColor);

			CopyData(image);
		}

		private void ReadTruecolor16(IPdfImage image)
		{
			SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Rgb, null,
				compressedColorProfile, 16, renderingIntent, maskColor);

			CopyData(image);
		}

		/// <summary>
		/// RGB form of ReadGreyscale16Downscaled. Rows of 1 + 6 * width bytes become 1 + 3 * width,
		/// and the color key needs all three 16-bit channels to match.
		/// </summary>
		private void ReadTruecolor16Downscaled(IPdfImage image, ArrayPool<byte> arrayPool)
		{
			SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Rgb, null,
				compressedColorProfile, 8, renderingIntent, null);

			int unfilteredRgb24Stride = UnfilteredRgb48ToUnfilteredRgb24Converter.Instance.GetStride(width);
			int unfilteredRgb24Length = checked(unfilteredRgb24Stride * height);

			byte[] rentedBuffer = arrayPool.Rent(maskColor == null ? unfilteredRgb24Length : checked(unfilteredRgb24Length * 2));

			try
			{
				using (var pngFilterReadOnlyStream = OpenReadPixelsNativeUnfiltered())
					pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredRgb24Length);

				if (maskColor != null)
				{
					Buffer.BlockCopy(rentedBuffer, 0, rentedBuffer, unfilteredRgb24Length, unfilteredRgb24Length);

					PngFilterReadOnlyStream.Read(rentedBuffer, unfilteredRgb24Length, width, height,
						pixelFormat.Colors, pixelFormat.BitDepth);

					var rgb48WithMaskColorToA1Converter = new Rgb48WithMaskColorToA1Converter(
						maskColor[0], maskColor[1], maskColor[2]);

					rgb48WithMaskColorToA1Converter.Convert(rentedBuffer, unfilteredRgb24Length, width, height);

					if (rgb48WithMaskColorToA1Converter.HasMask)
					{
						IPdfImage softMaskImage = image.SetMask();
						using var writeOnlyStream = new ZLibWriteOnlyStream(
							new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.None, -1, -1, -1));

						writeOnlyStream.Write(rentedBuffer, unfilteredRgb24Length, BitmapPixelFormatExtensions.GetStride(1, width) * height);
					}
				}

				UnfilteredRgb48ToUnfilteredRgb24Converter.Instance.Convert(rentedBuffer, 0, width, height);

				using var zlibWriteOnlyStream = new ZLibWriteOnlyStream(
					new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 3, 8));

				zlibWriteOnlyStream.Write(rentedBuffer, 0, (1 + 3 * width) * height);
			}
			finally
			{
				arrayPool.Return(rentedBuffer);
			}
		}

		/// <summary>
		/// The color data is always the original IDAT stream, copied by CopyData; only palette
		/// alpha adds work. With per-entry alpha, the defiltered indices are widened to one byte
		/// each; 8-bit indices already are, so no converter is used for them. They then become
		/// either an 8-bit soft mask (Version 14 or higher with transparency allowed) or a 1-bit
		/// mask.
		/// </summary>
		private void ReadIndexed(int bitDepth, IPdfImage image, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			BitmapPixelFormatConverter indexedToIndexed8;

			if (paletteAlpha != null)
			{
				indexedToIndexed8 = bitDepth switch
				{
					1 => BitmapPixelFormatConverter.Indexed1ToIndexed8,
					2 => BitmapPixelFormatConverter.Indexed2ToIndexed8,
					4 => BitmapPixelFormatConverter.Indexed4ToIndexed8,
					8 => null,
					_ => null
				};

				// One byte per pixel after widening. The defiltered read of GetStride(bitDepth,
				// width) * height bytes is never larger than this.
				int unfilteredIndexed8Length = checked(width * height);
				byte[] rentedBuffer = arrayPool.Rent(unfilteredIndexed8Length);

				try
				{
					using (var pngFilterReadOnlyStream = OpenReadPixelsNative())
					{
						int indexedStride = BitmapPixelFormatExtensions.GetStride(bitDepth, width) * height;
						pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, indexedStride);
					}

					indexedToIndexed8?.Convert(rentedBuffer, 0, width, height);

					if (options.Version >= 14 && options.AllowTransparency)
					{
						SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Indexed, palette,
							compressedColorProfile, bitDepth, renderingIntent, null);

						// Replaces each index with its palette alpha in place; the result is
						// filtered again and compressed as the soft mask.
						new Indexed8ToA8Converter(paletteAlpha).Convert(rentedBuffer, 0, width, height);

						IPdfImage softMaskImage = image.SetSoftMask(8);
						using var writeOnlyStream = new PngFilterWriteOnlyStream((PngFilterType)(int)PngFilterType.Flate,
							1, 8, width, new ZLibWriteOnlyStream(
								new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 8)));

						writeOnlyStream.Write(rentedBuffer, 0, unfilteredIndexed8Length);
					}
					else
					{
						Color? backdropColor = options.BackdropColor;
						// White is the default backdrop. The converter's palette is used only when
						// a backdrop was given; otherwise the PNG palette stays.
						var indexed8ToA1Converter = new Indexed8ToA1Converter(
							palette, paletteAlpha, backdropColor ?? Colors.White);

						indexed8ToA1Converter.Convert(rentedBuffer, 0, width, height);

						SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Indexed,
							backdropColor == null ? palette : indexed8ToA1Converter.Palette,
							compressedColorProfile, bitDepth, renderingIntent, null);

						if (indexed8ToA1Converter.HasMask)
						{
							IPdfImage maskImage = image.SetMask();
							using var writeOnlyStream = new ZLibWriteOnlyStream(
								new ZLibHeader(8, 7, false, 2, 0), maskImage.OpenWriteFlateDecode((int)PngFilterType.None, -1, -1, -1));

							writeOnlyStream.Write(rentedBuffer, 0, BitmapPixelFormatExtensions.GetStride(1, width) * height);
						}
					}
				}
				finally
				{
					arrayPool.Return(rentedBuffer);
				}
			}
			else
			{
				SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Indexed, palette,
					compressedColorProfile, bitDepth, renderingIntent, null);
			}

			CopyData(image);
		}

		/// <summary>
		/// Shared by 8-bit and reduced 16-bit gray+alpha. The first delegate rents and fills the
		/// buffer with filtered 8-bit rows, the second with filter-free 8-bit pixels, and this
		/// method returns the buffer to the pool. The pool may hand back a larger array, so only
		/// the computed regions are written out.
		/// </summary>
		private void ReadGreyscaleWithAlpha(IPdfImage image, IPdfImageLoadOptions options,
			ArrayPool<byte> arrayPool,
			Func<PngBitmapDecoder, int, ArrayPool<byte>, byte[]> nativeUnfilteredGray8AReader,
			Func<PngBitmapDecoder, int, ArrayPool<byte>, byte[]> nativeGray8AReader)
		{
			if (options.Version >= 14 && options.AllowTransparency)
			{
				int unfilteredGray8AStride = UnfilteredGray8AToUnfilteredGray8AndUnfilteredA8Converter.Instance.GetStride(width);

				int unfilteredGray8Length = checked(unfilteredGray8AStride * height);
				// Start of the alpha plane the split converter appends; the next line is the size
				// of each plane. Width 4 and height 2 give 18 and 10.
				int unfilteredGray8Offset = (1 + 2 * width) * height; // 'offset' includes unfiltered line skip.
				int unfilteredAlpha8Offset = (1 + width) * height; // 'offset' includes unfiltered line skip.

				byte[] rentedBuffer = null;

				try
				{
					rentedBuffer = nativeUnfilteredGray8AReader.Invoke(this, unfilteredGray8Length, arrayPool);

					UnfilteredGray8AToUnfilteredGray8AndUnfilteredA8Converter.Instance.Convert(rentedBuffer, 0, width, height);

					SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Gray, null,
						compressedColorProfile, 8, renderingIntent, null);

					IPdfImage softMaskImage = image.SetSoftMask(8);
					using (var alphaWriteOnlyStream = new ZLibWriteOnlyStream(
						new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 8)))
					{
						// Writes the alpha plane as the soft mask: it starts at
						// unfilteredGray8Offset and is unfilteredAlpha8Offset bytes long. The gray
						// plane at the front is written next.
						alphaWriteOnlyStream.Write(rentedBuffer, unfilteredGray8Offset, unfilteredAlpha8Offset);
					}

					using (var grayWriteOnlyStream = new ZLibWriteOnlyStream(
						new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 8)))
					{
						grayWriteOnlyStream.Write(rentedBuffer, 0, unfilteredAlpha8Offset);
					}
				}
				finally
				{
					if (rentedBuffer != null)
						arrayPool.Return(rentedBuffer);
				}
			}
			else
			{
				Color? backdropColor = options.BackdropColor;

				// An absent or gray backdrop can be blended in gray. Any other backdrop color
				// sends the pixels through the RGB path after widening them to Bgra32.
				if (backdropColor == null || backdropColor.GetValueOrDefault().Space.SpaceType == ColorSpaceType.Gray)
				{
					var gray8AToGray8WithBackdropColorAndA1Converter = new Gray8AToGray8WithBackdropColorAndA1Converter(
						backdropColor != null, backdropColor.GetValueOrDefault());

					int gray8AStride = checked(gray8AToGray8WithBackdropColorAndA1Converter.GetStride(width) * height);

					int gray8Length = width * height;
					int gray8AOffset = 2 * gray8Length;
					int maskOffset = gray8Length;

					byte[] rentedBuffer = null;

					try
					{
						rentedBuffer = nativeGray8AReader.Invoke(this, gray8AStride, arrayPool);

						gray8AToGray8WithBackdropColorAndA1Converter.Convert(rentedBuffer, 0, width, height);

						SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Gray, null,
							compressedColorProfile, 8, renderingIntent, null);

						if (gray8AToGray8WithBackdropColorAndA1Converter.HasMask)
						{
							IPdfImage maskImage = image.SetMask();
							using var writeOnlyStream = new ZLibWriteOnlyStream(
								new ZLibHeader(8, 7, false, 2, 0), maskImage.OpenWriteFlateDecode((int)PngFilterType.None, -1, -1, -1));

							writeOnlyStream.Write(rentedBuffer, gray8AOffset,
								BitmapPixelFormatExtensions.GetStride(1, width) * height);
						}

						using var grayWriteOnlyStream = new PngFilterWriteOnlyStream((PngFilterType)(int)PngFilterType.Flate,
							1, 8, width, new ZLibWriteOnlyStream(
								new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 8)));

						// These gray rows have no filter byte, so PngFilterWriteOnlyStream filters
						// them before compression. maskOffset equals width * height, the size of
						// the gray plane.
						grayWriteOnlyStream.Write(rentedBuffer, 0, maskOffset);
					}
					finally
					{
						if (rentedBuffer != null)
							arrayPool.Return(rentedBuffer);
					}
				}
				else
				{
					ReadTruecolorWithAlphaAsOpaque(image, options, arrayPool, (bitmapDecoder, bufferCount, ap) =>
					{
						byte[] rentedBuffer = nativeGray8AReader.Invoke(bitmapDecoder, bufferCount, ap);
						BitmapPixelFormatConverter.Gray8AToBgra32.Convert(rentedBuffer, 0, bitmapDecoder.width, bitmapDecoder.height);
						return rentedBuffer;
					});
				}
			}
		}

		/// <summary>
		/// Keeps 16 bits and splits the filtered rows into a 16-bit gray image and a 16-bit soft
		/// mask. It reads (1 + 4 * width) * height bytes, the whole input. The alpha plane begins
		/// at that offset, and both planes are (1 + 2 * width) * height bytes long.
		/// </summary>
		private void ReadGreyscaleWithAlpha16(IPdfImage image, ArrayPool<byte> arrayPool)
		{
			int unfilteredGray16AStride = UnfilteredGray16AToUnfilteredGray16AndUnfilteredA16Converter.Instance.GetStride(width);

			int unfilteredGray8Length = checked(unfilteredGray16AStride * height);
			int unfilteredAlpha8Offset = (1 + 4 * width) * height; // 'offset' includes unfiltered line skip.
			int unfilteredGray8Offset = (1 + 2 * width) * height; // 'offset' includes unfiltered line skip.

			byte[] rentedBuffer = arrayPool.Rent(unfilteredGray8Length);

			try
			{
				using (var pngFilterReadOnlyStream = OpenReadPixelsNativeUnfiltered())
					pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredAlpha8Offset);

				UnfilteredGray16AToUnfilteredGray16AndUnfilteredA16Converter.Instance.Convert(rentedBuffer, 0, width, height);

				SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Gray, null,
					compressedColorProfile, 16, renderingIntent, null);

				IPdfImage softMaskImage = image.SetSoftMask(16);
				using (var alphaWriteOnlyStream = new ZLibWriteOnlyStream(
					new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 16)))
				{
					alphaWriteOnlyStream.Write(rentedBuffer, unfilteredAlpha8Offset, unfilteredGray8Offset);
				}

				using (var grayWriteOnlyStream = new ZLibWriteOnlyStream(
					new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 16)))
				{
					grayWriteOnlyStream.Write(rentedBuffer, 0, unfilteredGray8Offset);
				}
			}
			finally
			{
				arrayPool.Return(rentedBuffer);
			}
		}

		/// <summary>
		/// At Version 14 or higher with transparency allowed, the filtered RGBA rows are split into
		/// an RGB image and an 8-bit soft mask; otherwise the opaque path with a 1-bit mask runs.
		/// With width 4 and height 2, the input is 34 bytes and the alpha plane starts there, the
		/// RGB plane is 26 bytes and the alpha plane 10.
		/// </summary>
		private void ReadTruecolorWithAlpha(IPdfImage image, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool,
			Func<PngBitmapDecoder, int, ArrayPool<byte>, byte[]> nativeUnfilteredRgba32Reader,
			Func<PngBitmapDecoder, int, ArrayPool<byte>, byte[]> nativeRgba32Reader)
		{
			if (options.Version >= 14 && options.AllowTransparency)
			{
				int unfilteredRgb24Stride = UnfilteredRgba32ToUnfilteredRgb24AndUnfilteredA8Converter.Instance.GetStride(width);

				int unfilteredRgb24Length = checked(unfilteredRgb24Stride * height);
				int unfilteredRgb24Offset = (1 + 4 * width) * height; // 'offset' includes unfiltered line skip.
				int unfilteredRgb24Stop = (1 + 3 * width) * height; // 'offset' includes unfiltered line skip.
				int unfilteredAlpha8Offset = (1 + width) * height; // 'offset' includes unfiltered line skip.

				byte[] rentedBuffer = null;

				try
				{
					rentedBuffer = nativeUnfilteredRgba32Reader.Invoke(this, unfilteredRgb24Length, arrayPool);

					UnfilteredRgba32ToUnfilteredRgb24AndUnfilteredA8Converter.Instance.Convert(rentedBuffer, 0, width, height);

					SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Rgb, null,
						compressedColorProfile, 8, renderingIntent, null);

					IPdfImage softMaskImage = image.SetSoftMask(8);
					using (var alphaWriteOnlyStream = new ZLibWriteOnlyStream(
						new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 8)))
					{
						alphaWriteOnlyStream.Write(rentedBuffer, unfilteredRgb24Offset, unfilteredAlpha8Offset);
					}

					using (var rgbWriteOnlyStream = new ZLibWriteOnlyStream(
						new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 3, 8)))
					{
						rgbWriteOnlyStream.Write(rentedBuffer, 0, unfilteredRgb24Stop);
					}
				}
				finally
				{
					if (rentedBuffer != null)
						arrayPool.Return(rentedBuffer);
				}
			}
			else
			{
				ReadTruecolorWithAlphaAsOpaque(image, options, arrayPool, nativeRgba32Reader);
			}
		}

		/// <summary>
		/// Converts filter-free RGBA into opaque RGB packed at the front (3 * width * height bytes)
		/// and a 1-bit mask placed after the input at 4 * width * height. The converter blends only
		/// when a backdrop color is set. The RGB rows have no filter byte, so they are filtered
		/// again before compression.
		/// </summary>
		private void ReadTruecolorWithAlphaAsOpaque(IPdfImage image, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool,
			Func<PngBitmapDecoder, int, ArrayPool<byte>, byte[]> nativeRgba32Reader)
		{
			Color? backdropColor = options.BackdropColor;
			var rgba32ToRgb24WithBackdropColorAndA1Converter = new Rgba32ToRgb24WithBackdropColorAndA1Converter(
				backdropColor != null, backdropColor.GetValueOrDefault());

			int rgba32Stride = checked(rgba32ToRgb24WithBackdropColorAndA1Converter.GetStride(width) * height);

			int rgb24Length = width * height;
			int rgb24Offset = 4 * rgb24Length;
			int rgb24Stop = 3 * rgb24Length;

			byte[] rentedBuffer = null;

			try
			{
				rentedBuffer = nativeRgba32Reader.Invoke(this, rgba32Stride, arrayPool);
				rgba32ToRgb24WithBackdropColorAndA1Converter.Convert(rentedBuffer, 0, width, height);

				SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Rgb, null,
					compressedColorProfile, 8, renderingIntent, null);

				if (rgba32ToRgb24WithBackdropColorAndA1Converter.HasMask)
				{
					IPdfImage maskImage = image.SetMask();
					using var writeOnlyStream = new ZLibWriteOnlyStream(
						new ZLibHeader(8, 7, false, 2, 0), maskImage.OpenWriteFlateDecode((int)PngFilterType.None, -1, -1, -1));

					writeOnlyStream.Write(rentedBuffer, rgb24Offset,
						BitmapPixelFormatExtensions.GetStride(1, width) * height);
				}

				using var rgbWriteOnlyStream = new PngFilterWriteOnlyStream((PngFilterType)(int)PngFilterType.Flate,
					3, 8, width, new ZLibWriteOnlyStream(
						new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 3, 8)));

				rgbWriteOnlyStream.Write(rentedBuffer, 0, rgb24Stop);
			}
			finally
			{
				if (rentedBuffer != null)
					arrayPool.Return(rentedBuffer);
			}
		}

		/// <summary>
		/// Keeps 16 bits. Rows of 1 + 8 * width bytes become an RGB plane of 1 + 6 * width and an
		/// alpha plane of 1 + 2 * width bytes per row. The alpha plane begins right after the
		/// input, at (1 + 8 * width) * height.
		/// </summary>
		private void ReadTruecolorWithAlpha16(IPdfImage image, ArrayPool<byte> arrayPool)
		{
			int unfilteredRgb48Stride = UnfilteredRgba64ToUnfilteredRgb48AndUnfilteredA16Converter.Instance.GetStride(width);

			int unfilteredRgb48Length = checked(unfilteredRgb48Stride * height);
			int unfilteredRgb48Offset = (1 + 8 * width) * height; // 'offset' includes unfiltered line skip.
			int unfilteredRgb48Stop = (1 + 6 * width) * height; // 'offset' includes unfiltered line skip.
			int unfilteredAlpha8Offset = (1 + 2 * width) * height; // 'offset' includes unfiltered line skip.

			byte[] rentedBuffer = arrayPool.Rent(unfilteredRgb48Length);

			try
			{
				using (var pngFilterReadOnlyStream = OpenReadPixelsNativeUnfiltered())
					pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredRgb48Offset);

				UnfilteredRgba64ToUnfilteredRgb48AndUnfilteredA16Converter.Instance.Convert(rentedBuffer, 0, width, height);

				SetColorSpaceBitsPerComponentIntentAndMaskColor(image, ColorSpaceType.Rgb, null,
					compressedColorProfile, 16, renderingIntent, null);

				IPdfImage softMaskImage = image.SetSoftMask(16);
				using (var alphaWriteOnlyStream = new ZLibWriteOnlyStream(
					new ZLibHeader(8, 7, false, 2, 0), softMaskImage.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 1, 16)))
				{
					alphaWriteOnlyStream.Write(rentedBuffer, unfilteredRgb48Offset, unfilteredAlpha8Offset);
				}

				using (var rgbWriteOnlyStream = new ZLibWriteOnlyStream(
					new ZLibHeader(8, 7, false, 2, 0), image.OpenWriteFlateDecode((int)PngFilterType.Flate, width, 3, 16)))
				{
					rgbWriteOnlyStream.Write(rentedBuffer, 0, unfilteredRgb48Stop);
				}
			}
			finally
			{
				arrayPool.Return(rentedBuffer);
			}
		}

		/// <summary>
		/// Bit depths outside the listed cases, and other color types, write nothing to image.
		/// </summary>
		void IPdfSpecializedBitmapDecoder.Read(IPdfImage image, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool)
		{
			PngColorType colorType = pixelFormat.ColorType;
			int bitDepth = pixelFormat.BitDepth;
			switch (colorType)
			{
				case PngColorType.Greyscale:
					{
						switch (bitDepth)
						{
							case 1:
							case 2:
							case 4:
							case 8:
								ReadGreyscale(bitDepth, image); break;
							case 16:
								// Version 15 or higher takes the 16-bit samples directly; lower
								// Versions get an 8-bit copy.
								if (options.Version >= 15)
									ReadGreyscale16(image);
								else
									ReadGreyscale16Downscaled(image, arrayPool);

								break;
						}
					}
					break;

				case PngColorType.Truecolor:
					{
						switch (bitDepth)
						{
							case 8: ReadTruecolor(image); break;
							case 16:
								if (options.Version >= 15)
									ReadTruecolor16(image);
								else
									ReadTruecolor16Downscaled(image, arrayPool);

								break;
						}
					}
					break;

				case PngColorType.Indexed:
					ReadIndexed(bitDepth, image, options, arrayPool);
					break;

				case PngColorType.GreyscaleWithAlpha:
					{
						switch (bitDepth)
						{
							case 8: ReadGreyscaleWithAlpha(image, options, arrayPool,
								(bitmapDecoder, bufferCount, ap) => // nativeUnfilteredGray8AReader
								{
									// bufferCount is (2 + 3 * width) * height from the split
									// converter, which leaves room after the (1 + 2 * width) *
									// height input for the alpha plane.
									byte[] rentedBuffer = ap.Rent(bufferCount);

									using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNativeUnfiltered())
									{
										int unfilteredGray8AStride = (1 + 2 * bitmapDecoder.width) * bitmapDecoder.height; // 'stride' includes unfiltered line skip.
										pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredGray8AStride);
									}

									return rentedBuffer;
								},
								(bitmapDecoder, bufferCount, ap)  => // nativeGray8AReader
								{
									byte[] rentedBuffer = ap.Rent(bufferCount);

									using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNative())
									{
										int gray8AStride = 2 * bitmapDecoder.width * bitmapDecoder.height;
										pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, gray8AStride);
									}

									return rentedBuffer;
								});
								break;

							case 16:
								if (options.Version >= 15)
									ReadGreyscaleWithAlpha16(image, arrayPool);
								else
									ReadGreyscaleWithAlpha(image, options, arrayPool,
										(bitmapDecoder, bufferCount, ap) => // nativeUnfilteredGray8AReader
										{
											// The 16-bit input is larger than the 8-bit size asked
											// for, so the rental takes the larger of the two. The
											// data is then reduced in place to the filtered 8-bit
											// gray+alpha rows the shared path expects.
											int unfilteredGray16AStride = checked((1 + 4 * bitmapDecoder.width) * bitmapDecoder.height); // 'stride' includes unfiltered line skip.

											byte[] rentedBuffer = ap.Rent(Math.Max(bufferCount, unfilteredGray16AStride));

											using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNativeUnfiltered())
												pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredGray16AStride);

											UnfilteredGray16AToUnfilteredGray8AConverter.Instance.Convert(rentedBuffer, 0, bitmapDecoder.width, bitmapDecoder.height);
											return rentedBuffer;
										},
										(bitmapDecoder, bufferCount, ap) => // nativeGray8AReader
										{
											// Same for filter-free pixels: 4 bytes per pixel are
											// read and reduced to 2.
											int gray16AStride = checked(4 * bitmapDecoder.width * bitmapDecoder.height);

											byte[] rentedBuffer = ap.Rent(Math.Max(bufferCount, gray16AStride));

											using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNative())
												pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, gray16AStride);

											Gray16AToGray8AConverter.Instance.Convert(rentedBuffer, 0, bitmapDecoder.width, bitmapDecoder.height);
											return rentedBuffer;
										});

								break;
						}
					}
					break;

				case PngColorType.TruecolorWithAlpha:
					{
						switch (bitDepth)
						{
							case 8: ReadTruecolorWithAlpha(image, options, arrayPool,
								(bitmapDecoder, bufferCount, ap) => // nativeUnfilteredRgba32Reader
								{
									byte[] rentedBuffer = ap.Rent(bufferCount);

									using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNativeUnfiltered())
									{
										int unfilteredRgba32Stride = (1 + 4 * bitmapDecoder.width) * bitmapDecoder.height; // 'stride' includes unfiltered line skip.
										pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredRgba32Stride);
									}

									return rentedBuffer;
								},
								(bitmapDecoder, bufferCount, ap) => // nativeRgba32Reader
								{
									byte[] rentedBuffer = ap.Rent(bufferCount);

									using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNative())
									{
										int rgba32Stride = 4 * bitmapDecoder.width * bitmapDecoder.height;
										pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, rgba32Stride);
									}

									return rentedBuffer;
								});
								break;

							case 16:
								// 16 bits are kept only at Version 15 or higher with transparency
								// allowed. Otherwise the 8-bit RGBA path runs on data the readers
								// below reduce first.
								if (options.Version >= 15 && options.AllowTransparency)
									ReadTruecolorWithAlpha16(image, arrayPool);
								else
									ReadTruecolorWithAlpha(image, options, arrayPool,
										(bitmapDecoder, bufferCount, ap) => // nativeUnfilteredRgba32Reader
										{
											// Rents at least the 16-bit input size, then reduces
											// filtered rows from 1 + 8 * width to 1 + 4 * width
											// bytes.
											int unfilteredRgba64Stride = checked((1 + 8 * bitmapDecoder.width) * bitmapDecoder.height); // 'stride' includes unfiltered line skip.

											byte[] rentedBuffer = ap.Rent(Math.Max(bufferCount, unfilteredRgba64Stride));

											using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNativeUnfiltered())
												pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, unfilteredRgba64Stride);

											UnfilteredRgba64ToUnfilteredRgba32Converter.Instance.Convert(rentedBuffer, 0, bitmapDecoder.width, bitmapDecoder.height);
											return rentedBuffer;
										},
										(bitmapDecoder, bufferCount, ap) => // nativeRgba32Reader
										{
											// Filter-free form: 8 bytes per pixel are read and
											// reduced to 4 before the opaque RGB path uses them.
											int rgba64Stride = checked(8 * bitmapDecoder.width * bitmapDecoder.height);

											byte[] rentedBuffer = ap.Rent(Math.Max(bufferCount, rgba64Stride));

											using (var pngFilterReadOnlyStream = bitmapDecoder.OpenReadPixelsNative())
												pngFilterReadOnlyStream.ReadByteArray(rentedBuffer, 0, rgba64Stride);

											Rgba64ToRgba32Converter.Instance.Convert(rentedBuffer, 0, bitmapDecoder.width, bitmapDecoder.height);
											return rentedBuffer;
										});
								break;
						}
					}
					break;
			}
		}
	}
}
