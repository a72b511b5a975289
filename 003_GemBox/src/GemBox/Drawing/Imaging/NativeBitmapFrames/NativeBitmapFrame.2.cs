using System;
using System.Buffers;
using System.IO;

using GemBox.Spreadsheet.Drawing;

namespace GemBox.Drawing.Imaging.NativeBitmapFrames
{
	/// <summary>
	/// Loads a managed frame into a native bitmap, converting pixels first when the native side has
	/// no matching format, and converts them back on the way out.
	/// </summary>
	internal abstract class NativeBitmapFrame<TNativePixelFormat> : NativeBitmapFrame
	{
		protected abstract BitmapPixelFormatMap<BitmapPixelFormat, TNativePixelFormat> PixelFormatMap { get; }
		public BitmapPixelFormat InternalPixelFormat { get; set; }
		public BitmapPixelFormatAdjusted<TNativePixelFormat> BitmapPixelFormatAdjusted { get; set; }
		protected abstract bool TryLoadNativeBitmap(BitmapFrame bitmapFrame, ArraySegment<byte> pixels, int bytes);
		protected abstract IResizeableArray<byte> GetNativePixelData(ArrayPool<byte> arrayPool, int minimumSize);

		// Transforms managed bitmap into bitmap that is native to used bitmap processor.
		private bool TryLoadNativeBitmap(BitmapFrame bitmapFrame, ArraySegment<byte> buffer)
		{
			// Formats missing from the map fail the load instead of throwing.
			if (!this.PixelFormatMap.TryGetValue(bitmapFrame.PixelFormat, out var pixelFormatAdjusted))
				return false;

			this.BitmapPixelFormatAdjusted = pixelFormatAdjusted;
			var stackingConverter = pixelFormatAdjusted.AdjustingConverter;

			// Create native bitmap without PixelFormatConverter.
			if (stackingConverter == null)
			{
				// With no converter the native bitmap takes the managed bytes as they are, so the
				// managed and native formats are the same.
				pixelFormat = this.InternalPixelFormat = bitmapFrame.PixelFormat;
				var bytes = bitmapFrame.PixelFormat.GetStride(bitmapFrame.Width) * bitmapFrame.Height;
				return this.TryLoadNativeBitmap(bitmapFrame, buffer, bytes);
			}

			// The reported format prefers the format the reverting converter yields, because that
			// is what GetPixelData hands back later.
			if (pixelFormatAdjusted.RevertingConverter != null && pixelFormatAdjusted.RevertingConverter.ResultBitmapPixelFormat != default)
				pixelFormat = pixelFormatAdjusted.RevertingConverter.ResultBitmapPixelFormat;
			else if (pixelFormatAdjusted.AdjustingConverter.ResultBitmapPixelFormat != default)
				pixelFormat = pixelFormatAdjusted.AdjustingConverter.ResultBitmapPixelFormat;

			// InternalPixelFormat is the layout of the bytes given to the native bitmap, which can
			// differ from the format reported to callers.
			this.InternalPixelFormat = pixelFormatAdjusted.AdjustingConverter.ResultBitmapPixelFormat != default
				? pixelFormatAdjusted.AdjustingConverter.ResultBitmapPixelFormat
				: PixelFormat;

			// Create native bitmap with PixelFormatConverter.
			var bytesAdjusted = stackingConverter.GetStride(bitmapFrame.Width) * bitmapFrame.Height;
			// Indexed converters need the palette to expand indices into colors.
			if (bitmapFrame.Palette != null)
				stackingConverter = stackingConverter.InstallPalette(bitmapFrame.Palette);

			// The source buffer is cloned into a pooled array of the converted size, because the
			// converted pixels can need more bytes than the source holds.
			var resizeableArray = ResizeableArray<byte>.Create(buffer, this.ArrayPool).Clone(bytesAdjusted);

			stackingConverter.Convert(resizeableArray.Value.Array, resizeableArray.Value.Offset, bitmapFrame.Width, bitmapFrame.Height);

			// The converted array is not returned to the pool, because a native loader such as
			// Skia keeps pointing at the bytes after this method returns.
			return this.TryLoadNativeBitmap(bitmapFrame, resizeableArray.Value, bytesAdjusted);
		}

		// Gets output bitmap from its internal native structure.
		protected override IResizeableArray<byte> GetPixelData(ArrayPool<byte> arrayPool)
		{
			// Sized by the reverting converter's stride when it exists, because the native data is
			// in the converted layout until it is reverted.
			var revertingConverter = this.BitmapPixelFormatAdjusted.RevertingConverter;
			var bytesAdjusted = (revertingConverter?.GetStride(Width) ?? PixelFormat.GetStride(Width)) * Height;
			var resizeableArray = this.GetNativePixelData(arrayPool, bytesAdjusted);

			// Revert back by PixelFormatConverter.
			if (revertingConverter != null)
			{
				revertingConverter.Convert(resizeableArray.Value.Array, resizeableArray.Value.Offset, Width, Height);

				if (revertingConverter.ResultBitmapPixelFormat != default)
					pixelFormat = revertingConverter.ResultBitmapPixelFormat;

				// The reverted pixels can be smaller than the native data, so the array is trimmed
				// to the reverted format's size.
				resizeableArray.Resize(PixelFormat.GetStride(Width) * Height, true);
			}

			return resizeableArray;
		}

		// Loads a frame with decoded properties of input bitmap.
		public override bool Init(BitmapFrame bitmapFrame, ArrayPool<byte>? arrayPool = null)
		{
			// The base is initialised first, so that ArrayPool is set before the pixel callback
			// uses it.
			base.Init(bitmapFrame, arrayPool);

			// Stays false if ReadPixels never invokes the callback.
			var success = false;
			// Read pixel in requested format.
			bitmapFrame.ReadPixels(buffer => success = this.TryLoadNativeBitmap(bitmapFrame, buffer), BitmapPixelFormat.Default);

			return success;
		}
	}
}
