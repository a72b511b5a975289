/*
 * Base for image sources that hold decoded pixels, palette segments, pixel format, resolution and
 * color space. CopyFrom takes these values from another pipeline. Decode turns the subclass's
 * buffer into pixels for a callback, converting the format, applying an extra filter and cropping
 * as needed. The segment handed to the callback is only valid during the call. The buffer is
 * disposed, and any rented array is returned to the pool, right after it.
 */
using System;
using System.Buffers;

internal abstract class DecodingFilterBase : FilterPipeline
{
	protected ArrayPool<byte> bufferPool;
	protected Brush3[] segments;
	protected byte[] data;
	protected BlockItem colorSpace;
	protected PixelFormat2 compression;
	/// <summary>
	/// Resolution stays NaN until CopyFrom or a subclass sets it.
	/// </summary>
	protected double horizontalDpi = double.NaN;
	protected double verticalDpi = double.NaN;

	protected DecodingFilterBase()
	{
	}

	protected abstract IDataCursor<byte> CreateBuffer(ArrayPool<byte> pool);

	internal ArrayPool<byte> GetBufferPool()
	{
		return bufferPool ?? ArrayPool<byte>.Shared;
	}

	public override ChartModel GetSoftMask()
	{
		return null;
	}

	public override double GetHorizontalDpi()
	{
		return horizontalDpi;
	}

	public override double GetVerticalDpi()
	{
		return verticalDpi;
	}

	public override PixelFormat2 GetPixelFormat()
	{
		return compression;
	}

	public override Brush3[] GetSegments()
	{
		return segments;
	}

	public override byte[] GetData()
	{
		return data;
	}

	public override BlockItem ColorSpace
	{
		get { return colorSpace; }
	}

	public virtual bool CopyFrom(FilterPipeline source, ArrayPool<byte> pool)
	{
		horizontalDpi = source.GetHorizontalDpi();
		verticalDpi = source.GetVerticalDpi();
		compression = source.GetPixelFormat();
		segments = source.GetSegments();
		data = source.GetData();
		colorSpace = source.ColorSpace;
		bufferPool = pool;
		return true;
	}

	public override void Decode(Action<ArraySegment<byte>> callback, PixelFormat2 format = PixelFormat2.Default, BitmapFilter filter = null, FilterDefaults region = default, ArrayPool<byte> pool = null)
	{
		using (IDataCursor<byte> buffer = CreateBuffer(pool ?? GetBufferPool()))
		{
			ArraySegment<byte> source = buffer.Segment;
			if (format == PixelFormat2.Default)
				format = GetPixelFormat();

			BitmapFilter conversion = BitmapFilter.Combine(BitmapFilter.CreateConversion(GetPixelFormat(), format), filter);
			// With no conversion and no crop, the buffer's own segment is passed through without
			// copying.
			if (conversion == null && region.IsEmpty())
			{
				callback(source);
				return;
			}

			// Palettized sources hand their segments to the conversion as its palette.
			if (PixelFormatExtensions.IsPalettized(GetPixelFormat()) && conversion != null)
				conversion = conversion.WithPalette(GetSegments());

			if (pool == null)
				pool = ArrayPool<byte>.Shared;

			bool isCropped = false;
			if (region.IsEmpty())
				region = new FilterDefaults(0, 0, GetWidth(), GetHeight());
			else
				isCropped = true;

			int conversionStride = conversion != null ? conversion.GetStride(region.GetWidth()) : 0;
			// Example: uncropped, a 300-byte source whose conversion stride is 40 over 10 rows
			// rents max(300, 400) = 400 bytes.
			int size = isCropped
				? Math.Max(PixelFormatExtensions.GetStride(GetPixelFormat(), region.GetWidth()), conversionStride) * GetHeight()
				: Math.Max(source.Count, conversionStride * region.GetHeight());

			byte[] target = pool.Rent(size);
			try
			{
				if (source.Array != null)
				{
					if (isCropped)
						PixelRowCopier.CopyRows(source.Array, source.Offset, target, 0, GetWidth(), region, PixelFormatExtensions.GetBitsPerPixel(GetPixelFormat()));
					else
						Buffer.BlockCopy(source.Array, source.Offset, target, 0, source.Count);
				}

				if (conversion != null)
					conversion.Apply(target, 0, region.GetWidth(), region.GetHeight());

				// The pool may rent a longer array, so the segment is cut to the target format's
				// stride times the region height.
				callback(new ArraySegment<byte>(target, 0, PixelFormatExtensions.GetStride(format, region.GetWidth()) * region.GetHeight()));
			}
			finally
			{
				pool.Return(target, false);
			}
		}
	}
}
