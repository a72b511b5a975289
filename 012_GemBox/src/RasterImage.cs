using System;
using System.Buffers;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

#region Internal bitmap

internal abstract class RasterImage
{
	public abstract ImageReader GetMetadata();

	public abstract int Width();

	public abstract int Height();

	public abstract double DpiX();

	public abstract double DpiY();

	public abstract PixelFormat2 GetFormat();

	public abstract PaletteEntry[] GetPalette();

	public abstract byte[] GetPixelData();

	public abstract FrameMetadata Source { get; }

	public abstract void ReadPixels(Action<ArraySegment<byte>> action, PixelFormat2 targetPixelFormat, PixelConverter converter, BlockLayout rect, ArrayPool<byte> arrayPool);

	protected RasterImage() { }

	public static RasterImage Create(int w, int h, PixelFormat2 pf, DisposableBuffer<byte> sb,
		PaletteEntry[] palette, byte[] data, double hres, double vres, FrameMetadata ds)
	{
		return new DisposableRasterImage(w, h, hres, vres, pf, palette, data, ds, sb);
	}

	public RasterImage Convert(bool bitmapData, PixelFormat2 targetPixelFormat, PixelConverter converter, BlockLayout rect, ArrayPool<byte> arrayPool)
	{
		DisposableBuffer<byte> sb = null;

		if (bitmapData)
			sb = BlockWriter.Render(this, (ArrayPool<byte>)null, targetPixelFormat, converter, rect);

		// The render above still receives Default; only the metadata of the new image takes the
		// concrete source format.
		if (targetPixelFormat == PixelFormat2.Default)
			targetPixelFormat = GetFormat();

		// Source pixel data and palette are carried over only when bit depth matches or the target
		// is indexed; otherwise they are null.
		return Create(
			Width(), Height(), targetPixelFormat, sb,
			ImageMath.IsIndexed(targetPixelFormat) ? GetPalette() : null,
			ImageMath.GetBitsPerPixel(targetPixelFormat) == ImageMath.GetBitsPerPixel(GetFormat()) ? GetPixelData() : null,
			DpiX(), DpiY(), Source);
	}

	public RasterImage Reshape(int? width, int? height, PixelFormat2? pixelFormat, DisposableBuffer<byte> sb)
	{
		// A missing or Default format keeps the current format, so Reshape can change size alone.
		PixelFormat2 pf = !pixelFormat.HasValue || pixelFormat.GetValueOrDefault() == PixelFormat2.Default ? GetFormat() : pixelFormat.Value;

		return Create(
			width ?? Width(), height ?? Height(), pf, sb,
			ImageMath.IsIndexed(pf) ? GetPalette() : null,
			ImageMath.GetBitsPerPixel(pf) == ImageMath.GetBitsPerPixel(GetFormat()) ? GetPixelData() : null,
			DpiX(), DpiY(), Source);
	}

	public override string ToString()
	{
		return string.Format(NumberFormatInfo.InvariantInfo, StringResources.GetString(1104348186),
			Width(), Height(), GetFormat(), GetPalette()?.Length, GetPixelData()?.Length, DpiX(), DpiY(), Source?.GetType().Name);
	}

	sealed class DisposableRasterImage: RasterImage, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly DisposableBuffer<byte> pixelBuffer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int height;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double horizontalRes;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double verticalRes;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PixelFormat2 pixelFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PaletteEntry[] palette;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly byte[] data;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly FrameMetadata source;

		internal DisposableRasterImage(int width, int height, double horizontalRes, double verticalRes, PixelFormat2 px,
			PaletteEntry[] palette, byte[] data, FrameMetadata source, DisposableBuffer<byte> pixelBuffer)
		{
			this.width = width;
			this.height = height;
			this.horizontalRes = horizontalRes;
			this.verticalRes = verticalRes;
			this.pixelFormat = px;
			this.palette = palette;
			this.data = data;
			this.source = source;
			this.pixelBuffer = pixelBuffer;
		}

		public override ImageReader GetMetadata() { return null; }

		public override int Width() { return width; }

		public override int Height() { return height; }

		public override double DpiX() { return horizontalRes; }

		public override double DpiY() { return verticalRes; }

		public override PixelFormat2 GetFormat() { return pixelFormat; }

		public override PaletteEntry[] GetPalette() { return palette; }

		public override byte[] GetPixelData() { return data; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override FrameMetadata Source { get { return source; } }

		public void Dispose()
		{
			pixelBuffer?.Dispose();
		}

		public override void ReadPixels(Action<ArraySegment<byte>> action, PixelFormat2 targetPixelFormat = PixelFormat2.Default, PixelConverter converter = null, BlockLayout rect = default, ArrayPool<byte> arrayPool = null)
		{
			// Captured before any conversion so the copy and unpack steps below read the original
			// pixels and their length.
			var originalSegment = pixelBuffer.Segment;
			var pixelConverter = PixelConverter.Combine(PixelConverter.GetConverter(GetFormat(), targetPixelFormat), converter);

			// Fast path: with no format change and no window, the caller gets the image's own
			// buffer segment, not a pooled copy, so it must not keep or modify it after the
			// callback.
			if (pixelConverter == null && rect.IsEmpty())
			{
				action(pixelBuffer.Segment);
				return;
			}

			// Indexed sources need their palette bound to the converter to expand indices into
			// colors.
			if (ImageMath.IsIndexed(GetFormat()) && pixelConverter != null)
			{
				pixelConverter = pixelConverter.WithPalette(GetPalette());
			}

			if (arrayPool == null)
				arrayPool = ArrayPool<byte>.Shared;

			bool createWindowRect = false;

			if (rect.IsEmpty())
			{
				rect = new BlockLayout(0, 0, Width(), Height());
			}
			else
			{
				createWindowRect = true;
			}

			// A windowed read sizes rows by the wider of source and target stride but multiplies
			// by the full image height, not the window height. A full read takes the larger of the
			// source length and the converted size, so conversion can run in place. For example, a
			// 100-row target stride of 400 against a 30000-byte source rents at least 40000 bytes.
			int bufferSize = createWindowRect ?
				Math.Max(ImageMath.GetStride(GetFormat(), rect.GetWidth()), pixelConverter?.GetStride(rect.GetWidth()) ?? 0) * Height() :
				Math.Max(originalSegment.Count, (pixelConverter?.GetStride(rect.GetWidth()) ?? 0) * rect.GetHeight());

			// The rented array may be longer than requested; the segment passed on below trims it
			// to the exact target size.
			var buffer = arrayPool.Rent(bufferSize);

			try
			{
				if (originalSegment.Array != null)
				{
					if (createWindowRect)
					{
						BitUnpacker2.Unpack(originalSegment.Array, originalSegment.Offset, buffer, 0, Width(), rect, ImageMath.GetPixelSize(GetFormat()));
					}
					else
					{
						// Without a window the source rows are copied unchanged, so the converter
						// below works on the same layout as the stored data.
						Buffer.BlockCopy(originalSegment.Array, originalSegment.Offset, buffer, 0, originalSegment.Count);
					}
				}

				if (pixelConverter != null)
				{
					// Conversion runs in place on the rented buffer, which is why the buffer was
					// sized for the larger of the two strides.
					pixelConverter.Convert(buffer, 0, rect.GetWidth(), rect.GetHeight());
				}

				if (targetPixelFormat == PixelFormat2.Default)
					targetPixelFormat = GetFormat();

				// The segment length comes from the target format, so for a narrower target the
				// trailing bytes of the buffer are excluded.
				action(new ArraySegment<byte>(buffer, 0, ImageMath.GetStride(targetPixelFormat, rect.GetWidth()) * rect.GetHeight()));
			}
			finally
			{
				// The buffer goes back to the pool as soon as the callback returns, so the
				// callback must not keep the segment.
				arrayPool.Return(buffer, false);
			}
		}
	}
}

#endregion
