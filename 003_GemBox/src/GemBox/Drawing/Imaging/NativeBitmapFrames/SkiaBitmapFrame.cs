/*
 * Wraps a decoded frame's pixels in an SKBitmap and reads them back out. The base class looks the
 * frame's format up in the map below; Gray8 and Bgra32 bytes load as they are, and every other
 * format is first converted to Gray8 or Bgra8888 by the listed converter. TryLoadNativeBitmap pins
 * the byte array and hands its address to Skia instead of copying it. Skia frees that pin through
 * a release callback. GetNativePixelData copies Skia's pixel memory into a pooled array, which the
 * base GetPixelData then converts back to the frame's format. Dispose releases the bitmap.
 */
using System;
using System.Buffers;
using System.Runtime.InteropServices;

using GemBox.Drawing.Imaging.Impl;
using GemBox.Spreadsheet.Drawing;

using SkiaSharp;

namespace GemBox.Drawing.Imaging.NativeBitmapFrames
{
	// Represents SKBitmap bitmap frame.
	internal sealed class SkiaBitmapFrame : NativeBitmapFrame<SkiaBitmapProcessorImpl.SKPixelFormat>, IDisposable
	{
		/// <summary>
		/// Each entry holds the frame format, the Skia color and alpha type it is stored as, and an
		/// optional converter that rewrites the bytes into that layout. Every entry uses Opaque
		/// alpha, including Bgra32 and the premultiplied formats. Gray formats end up as Gray8, and
		/// indexed, RGB and CMYK formats end up as Bgra8888.
		/// </summary>
		private static readonly BitmapPixelFormatMap<BitmapPixelFormat, SkiaBitmapProcessorImpl.SKPixelFormat> pixelFormatMap = new()
		{
			// GemBox.Drawing.PixelFormat => SKBitmap.PixelFormat + PixelFormatConverter

			{ BitmapPixelFormat.BlackWhite, new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.BlackWhiteToGray8 },
			{ BitmapPixelFormat.Gray2,      new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.  Gray2ToGray8 },
			{ BitmapPixelFormat.Gray4,      new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter.  Gray4ToGray8 },
			{ BitmapPixelFormat.Gray8,      new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque)                                           },
			{ BitmapPixelFormat.Gray16,     new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Gray8, SKAlphaType.Opaque), BitmapPixelFormatConverter. Gray16ToGray8 },

			{ BitmapPixelFormat.Indexed1,   new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed1ToBgra32 },
			{ BitmapPixelFormat.Indexed2,   new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed2ToBgra32 },
			{ BitmapPixelFormat.Indexed4,   new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed4ToBgra32 },
			{ BitmapPixelFormat.Indexed8,   new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Indexed8ToBgra32 },

			{ BitmapPixelFormat.Rgb24,      new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rb24Swap, BitmapPixelFormatConverter.Rgb24ToRgb32) },

			{ BitmapPixelFormat.Bgra32,     new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque)                                               },
			{ BitmapPixelFormat.Pbgra32,    new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Pbgra32ToBgra32           },

			{ BitmapPixelFormat.Rgb48,      new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgb48ToRgb24, BitmapPixelFormatConverter.Rb24Swap,  BitmapPixelFormatConverter.Rgb24ToRgb32) },
			{ BitmapPixelFormat.Rgba64,     new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap)                                     },
			{ BitmapPixelFormat.Prgba64,    new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
			{ BitmapPixelFormat.Cmyk32,     new SkiaBitmapProcessorImpl.SKPixelFormat(SKColorType.Bgra8888, SKAlphaType.Opaque), BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Cmyk32ToRgb32,  BitmapPixelFormatConverter.Rb32Swap) }
		};

		/// <summary>
		/// The base class reads this static map through this property when it picks the converter
		/// for a frame.
		/// </summary>
		protected override BitmapPixelFormatMap<BitmapPixelFormat, SkiaBitmapProcessorImpl.SKPixelFormat> PixelFormatMap => pixelFormatMap;

		/// <summary>
		/// Stays null until TryLoadNativeBitmap succeeds, so reading Width or Height before a
		/// successful Init throws a NullReferenceException.
		/// </summary>
		public SKBitmap? Bitmap { get; set; }

		public override int Width => this.Bitmap!.Width;

		public override int Height => this.Bitmap!.Height;

		protected override IResizeableArray<byte> GetNativePixelData(ArrayPool<byte> arrayPool, int minimumSize)
		{
			IntPtr length;

			// Skia returns a pointer to its pixel memory and that memory's size in bytes, as an
			// IntPtr cast to int below.
			var itemsPtr = this.Bitmap!.GetPixels(out length);
			var bytes    = (int) length;

			// As native SkiaSharp AllocPixelRef requires only InfoBytesSize instead of RowBytes * Info.Height bytes, resizableArray cannot be smaller than bytes.
			var resizeableArray = ResizeableArray<byte>.Create(Math.Max(bytes, minimumSize), arrayPool);
			// The bytes are copied into the start of the pooled array, and the array is at least
			// as long as the native data.
			var resizeableValue = resizeableArray.Value;

			// Copy back to resizeableArray.
			Marshal.Copy(itemsPtr, resizeableValue.Array!, 0, bytes);

			// The array can be longer than the copied bytes; the base GetPixelData runs the
			// reverting converter and then trims the array to the frame's stride times its height.
			return resizeableArray;
		}

		/// <summary>
		/// The row stride passed to Skia is bytes divided by height, which comes out exact because
		/// the base computes bytes as stride times height. For example, a 10 by 5 Bgra8888 frame
		/// gives 200 bytes and a stride of 40.
		/// </summary>
		protected override bool TryLoadNativeBitmap(BitmapFrame bitmapFrame, ArraySegment<byte> pixels, int bytes)
		{
			// Pinning stops the garbage collector from moving the array while Skia reads it
			// through a raw pointer. The address used is the array start plus the segment offset.
			var gcHandle = GCHandle.Alloc(pixels.Array, GCHandleType.Pinned);

			var skBitmap = new SKBitmap();
			// The color and alpha types come from the map entry that the base class chose for this
			// frame's format.
			var imageInfo = new SKImageInfo(bitmapFrame.Width, bitmapFrame.Height, this.BitmapPixelFormatAdjusted.PixelFormat.ColorType, this.BitmapPixelFormatAdjusted.PixelFormat.AlphaType);

			// Release the pinned pixels once the bitmap no longer uses them.
			skBitmap.InstallPixels(imageInfo, gcHandle.AddrOfPinnedObject() + pixels.Offset, bytes / bitmapFrame.Height, (address, context) => gcHandle.Free(), null);

			// The previous Bitmap, if there is one, is replaced without being disposed here.
			this.Bitmap = skBitmap;

			// Returns true on every path, so a failed Init here can only come from a format
			// missing from the map.
			return true;
		}

		/// <summary>
		/// Disposing the bitmap is when Skia calls the release delegate installed above, which
		/// frees the pinned handle.
		/// </summary>
		public void Dispose() => this.Bitmap?.Dispose();
	}
}
