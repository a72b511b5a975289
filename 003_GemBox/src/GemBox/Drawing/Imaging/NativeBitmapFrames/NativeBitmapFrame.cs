/*
 * Base for frames backed by a native bitmap. Init copies DPI, pixel format, palette, color
 * profile, metadata and the pool from a source frame, and must run before pixels are read.
 * ReadPixels takes the subclass's pixel data, optionally crops and converts it in a rented buffer,
 * and hands the result to a callback.
 */
namespace GemBox.Drawing.Imaging.NativeBitmapFrames;

using System;
using System.Buffers;
using System.Collections.Generic;

#region NativeBitmapFrame class

/// @exclude
internal abstract class NativeBitmapFrame : BitmapFrame
{
	/// <summary>
	/// Null means the shared pool, through the ArrayPool property.
	/// </summary>
	protected ArrayPool<byte> arrayPool;
	protected double dpiX;
	protected double dpiY;
	protected Color[] palette;
	protected byte[] colorProfile;
	protected ICollection<KeyValuePair<object, object>> metadata;
	protected BitmapPixelFormat pixelFormat;

	internal ArrayPool<byte> ArrayPool => this.arrayPool ?? ArrayPool<byte>.Shared;

	public override BitmapDecoder Decoder => null;

	public override double DpiX => this.dpiX;

	public override double DpiY => this.dpiY;

	public override BitmapPixelFormat PixelFormat => this.pixelFormat;

	public override Color[] Palette => this.palette;

	public override byte[] ColorProfile => this.colorProfile;

	public override ICollection<KeyValuePair<object, object>> Metadata => this.metadata;

	#region Methods

	/// <summary>
	/// Stores the source frame's getter results without copying them, so arrays and the metadata
	/// collection are shared with the source.
	/// </summary>
	public virtual bool Init(BitmapFrame bitmapFrame, ArrayPool<byte> arrayPool = null)
	{
		this.dpiX = bitmapFrame.DpiX;
		this.dpiY = bitmapFrame.DpiY;
		this.pixelFormat = bitmapFrame.PixelFormat;
		this.palette = bitmapFrame.Palette;
		this.colorProfile = bitmapFrame.ColorProfile;
		this.metadata = bitmapFrame.Metadata;
		this.arrayPool = arrayPool;

		return true;
	}

	protected abstract IResizeableArray<byte> GetPixelData(ArrayPool<byte> arrayPool);

	/// <summary>
	/// The segment passed to readAction is valid only during the call: the pixel data is disposed,
	/// or the rented buffer returned, right after it.
	/// </summary>
	public override void ReadPixels(Action<ArraySegment<byte>> readAction, BitmapPixelFormat pixelFormat = default, BitmapPixelFormatConverter pixelFormatConverter = null, Int32Rect rect = default, ArrayPool<byte> arrayPool = null)
	{
		using var resizeableArray = this.GetPixelData(arrayPool ?? this.ArrayPool);

		var pixelData = resizeableArray.Value;

		if (pixelFormat == default)
			pixelFormat = this.PixelFormat;

		var pixelConverter = BitmapPixelFormatConverter.Compose(
			BitmapPixelFormatConverter.Get(this.PixelFormat, pixelFormat),
			pixelFormatConverter);

		// Exit if there's no need for conversions.
		if (pixelConverter is null && rect.IsEmpty)
		{
			readAction(pixelData);
			return;
		}

		if (this.PixelFormat.IsPalettized() && pixelConverter != null)
			pixelConverter = pixelConverter.InstallPalette(this.Palette);

		arrayPool ??= ArrayPool<byte>.Shared;

		// Copy the whole image or crop it, i.e. copy the specified rectangle.
		var copyWholeImage = rect.IsEmpty;
		// After this block the flag is true only when a rectangle was supplied, and it then
		// selects the cropping copy. An empty rectangle becomes the full frame and is copied
		// whole.
		if (copyWholeImage)
		{
			rect = new Int32Rect(0, 0, this.Width, this.Height);
			copyWholeImage = false;
		}
		else
		{
			copyWholeImage = true;
		}

		// Conversion runs in place, so the buffer must fit the wider of source and converted rows.
		// Example: a 100-byte frame converted at 40 bytes per row for 10 rows needs 400 bytes.
		int length = copyWholeImage
			? Math.Max(
				this.PixelFormat.GetStride(rect.Width),
				pixelConverter?.GetStride(rect.Width) ?? 0) * this.Height
			: Math.Max(
				pixelData.Count,
				(pixelConverter?.GetStride(rect.Width) ?? 0) * rect.Height);

		// Rent can return a longer array, so the final segment length is computed from the target
		// stride times the rectangle height.
		byte[] convertedBytes = arrayPool.Rent(length);

		try
		{
			// Copy the image.
			if (pixelData.Array != null)
			{
				if (copyWholeImage)
					BitmapCropper.Crop(
						pixelData.Array,
						pixelData.Offset,
						convertedBytes,
						0,
						this.Width,
						rect,
						this.PixelFormat.GetBitsPerPixel());
				else
					Buffer.BlockCopy(pixelData.Array, pixelData.Offset, convertedBytes, 0, pixelData.Count);
			}

			// Pixel format conversion (if needed).
			pixelConverter?.Convert(convertedBytes, 0, rect.Width, rect.Height);

			// D.Drawing.BitmapPixelFormat.Default was converted into PixelFormat value before.
			if (pixelFormat == default)
				pixelFormat = this.PixelFormat;

			readAction(new ArraySegment<byte>(convertedBytes,
				0, pixelFormat.GetStride(rect.Width) * rect.Height));
		}
		finally
		{
			arrayPool.Return(convertedBytes);
		}
	}

	#endregion
}

#endregion
