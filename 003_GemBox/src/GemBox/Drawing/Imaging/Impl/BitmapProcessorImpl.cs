/*
 * Defines the contract each image backend implements: a name, a link and an availability flag,
 * decoder and encoder creation for streams, and shrinking a stream's image. The Try methods in the
 * optimized region and TryRasterizeMetafile return false here. A backend that does not override
 * them therefore reports that it did not perform the operation. ShouldShrink and PinBuffer are
 * helpers shared with subclasses.
 */
namespace GemBox.Drawing.Imaging.Impl;

using System;
using System.IO;
using System.Runtime.InteropServices;
using GemBox.Drawing.Imaging.Options;

internal abstract class BitmapProcessorImpl
{
	public abstract string Name { get; }

	public abstract string Link { get; }

	public virtual bool IsAvailable => true;

	public abstract BitmapDecoder CreateDecoder(Stream stream);

	public abstract bool CanEncodeTo(BitmapEncodingFormat encodingFormat);

	public abstract BitmapEncoder CreateEncoder(Stream stream, BitmapEncodingFormat encodingFormat);

	public abstract Stream Shrink(Stream stream, double width, double height, double dpi);

	public virtual bool TryRasterizeMetafile(Stream stream, double scaleFactor, out Stream outStream)
	{
		outStream = null;
		return false;
	}

	#region Optimized methods

	public virtual bool TryDecode(DecodeImageOptions options, out BitmapDecoder result)
	{
		result = null;
		return false;
	}

	public virtual bool TryEncode(EncodeImageOptions options) => false;

	public virtual bool TryCrop(CropImageOptions options) => false;

	public virtual bool TryRemovePixels(RemovePixelsImageOptions options) => false;

	public virtual bool TryMerge(MergeImageOptions options) => false;

	public virtual bool TryResize(ResizeImageOptions options) => false;

	public virtual bool TryRotateFlip(RotateFlipImageOptions options) => false;

	#endregion

	/// <summary>
	/// Takes the larger of the two target-to-source ratios so neither side drops below its target,
	/// and reports only reductions. Example: width 144, height 72, dpi 72 on a 288x288 image gives
	/// ratios 0.5 and 0.25, so scale is 0.5 and the output is 144x144 (0.5*288+0.5 = 144.5,
	/// truncated). A scale of 1 or more, or a rounded size of 0, returns false.
	/// </summary>
	private protected static bool ShouldShrink(int inPixelWidth, int inPixelHeight, double width, double height,
		double dpi, out int outPixelWidth, out int outPixelHeight, out double scale)
	{
		scale = Math.Max(width / 72.0 * dpi / inPixelWidth, height / 72.0 * dpi / inPixelHeight);

		if (scale < 1.0)
		{
			outPixelWidth = (int)(scale * inPixelWidth + 0.5);
			outPixelHeight = (int)(scale * inPixelHeight + 0.5);

			return outPixelWidth > 0 && outPixelHeight > 0;
		}

		outPixelWidth = inPixelWidth;
		outPixelHeight = inPixelHeight;
		return false;
	}

	/// <summary>
	/// Dispose the returned pinner to free the handle; ptr is valid only until then. A non-zero
	/// offset is added to the pinned array's start address.
	/// </summary>
	private protected static BufferPinner PinBuffer(byte[] buffer, int offset, out IntPtr ptr)
	{
		var gcHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
		ptr = gcHandle.AddrOfPinnedObject();

		if (offset != 0)
			ptr = new IntPtr(ptr.ToInt64() + offset);

		return new BufferPinner(gcHandle);
	}

	private protected readonly struct BufferPinner : IDisposable
	{
		private readonly GCHandle gcHandle;

		internal BufferPinner(GCHandle gcHandle)
		{
			this.gcHandle = gcHandle;
		}

		public void Dispose()
		{
			if (this.gcHandle.IsAllocated)
				this.gcHandle.Free();
		}
	}
}
