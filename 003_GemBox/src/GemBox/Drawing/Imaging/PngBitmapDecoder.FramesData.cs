/*
 * Supplies the base decoder's per-frame values from the single PNG frame. It reads pixels by
 * inflating the recorded IDAT data and undoing PNG row filters. OpenReadPixelsNativeUnfiltered
 * gives inflated rows that still carry their filter-type byte, and OpenReadPixelsNative wraps it
 * to give plain pixel rows. Both reread the source Stream from the recorded chunk positions each
 * time they are opened.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using GemBox.Compression;
using GemBox.Drawing.Imaging.Png;
using GemBox.IO;

namespace GemBox.Drawing.Imaging
{
	partial class PngBitmapDecoder
	{
		protected override int FrameCount => 1;

		protected override void GetSize(int frameIndex, out int width, out int height)
		{
			width = this.width;
			height = this.height;
		}

		protected override void GetResolution(int frameIndex, out double dpiX, out double dpiY)
		{
			dpiX = this.dpiX;
			dpiY = this.dpiY;
		}

		protected override Color[] GetPalette(int frameIndex) => palette;

		protected override byte[] GetColorProfile(int frameIndex)
		{
			if (compressedColorProfile != null)
			{
				using var memoryStream = new MemoryStream(compressedColorProfile);
				using var zLibReadOnlyStream = new ZLibReadOnlyStream(memoryStream);
				return zLibReadOnlyStream.ToArray();
			}

			return null;
		}

		protected override ICollection<KeyValuePair<object, object>> GetMetadata(int frameIndex) => null;

		/// <summary>
		/// Re-encodes the frame as PNG in the requested format into memory and parses that, so the
		/// clone reads its own stream. The memory stream is left open because the new decoder reads
		/// from it.
		/// </summary>
		internal override BitmapDecoder Clone(int frameIndex, BitmapPixelFormat pixelFormat)
		{
			var memoryStream = new MemoryStream();
			using (var encoder = new PngBitmapEncoder(memoryStream))
				encoder.WriteFrame(Frames[frameIndex], null, pixelFormat, null, null);

			memoryStream.Position = 0;
			return new PngBitmapDecoder(memoryStream);
		}

		protected override int GetBitsPerPixel(PngPixelFormat pixelFormat) => pixelFormat.BitsPerPixel;

		protected override PngPixelFormat GetNativePixelFormat(int frameIndex) => pixelFormat;

		/// <summary>
		/// An empty rect reads the whole image straight into buffer. Otherwise the full image is
		/// read into a pooled array and only rect is cropped out of it. Gray+alpha pixels are then
		/// widened in place to Bgra32 or Rgba64, matching fromNativePixelFormatMap, so buffer must
		/// have room for the wider format.
		/// </summary>
		protected override bool ReadPixelsNative(int frameIndex, ArraySegment<byte> buffer, PngPixelFormat pixelFormat, Int32Rect rect, ArrayPool<byte> arrayPool)
		{
			if (rect.IsEmpty)
			{
				using (var pixelsStream = OpenReadPixelsNative())
					pixelsStream.ReadByteArray(buffer.Array, buffer.Offset, buffer.Count);
			}
			else
			{
				int pixelsLength = checked(BitmapPixelFormatExtensions.GetStride(pixelFormat.BitsPerPixel, width) * height);
				byte[] rentedBuffer = arrayPool.Rent(pixelsLength);

				try
				{
					using (var pixelsStream = OpenReadPixelsNative())
						pixelsStream.ReadByteArray(rentedBuffer, 0, pixelsLength);

					BitmapCropper.Crop(rentedBuffer, 0, buffer.Array, buffer.Offset, width, rect, pixelFormat.BitsPerPixel);
				}
				finally
				{
					arrayPool.Return(rentedBuffer);
				}
			}

			GetNativePixelFormatConverter(this.pixelFormat)?.Convert(buffer.Array, buffer.Offset, rect.IsEmpty ? width : rect.Width, rect.IsEmpty ? height : rect.Height);
			return true;
		}

		private Stream OpenReadPixelsNative()
			=> new PngFilterReadOnlyStream(pixelFormat.Colors, pixelFormat.BitDepth, width, OpenReadPixelsNativeUnfiltered(), false);

		/// <summary>
		/// Offset + 8 skips each chunk's length and type fields, so the view covers only the data
		/// parts, in order.
		/// </summary>
		private Stream OpenReadPixelsNativeUnfiltered()
			=> new ZLibReadOnlyStream(new ChunkedViewReadOnlyStream(
				dataChunks.ConvertAll(chunk => new KeyValuePair<long, long>(chunk.Offset + 8, chunk.Length)).ToArray(),
				Stream, true), false);

		private static BitmapPixelFormatConverter GetNativePixelFormatConverter(PngPixelFormat pixelFormat)
		{
			if (pixelFormat.ColorType == PngColorType.GreyscaleWithAlpha)
			{
				switch (pixelFormat.BitDepth)
				{
					case 8: return BitmapPixelFormatConverter.Gray8AToBgra32;
					case 16: return BitmapPixelFormatConverter.Gray16AToRgba64;
				}
			}

			return null;
		}
	}
}
