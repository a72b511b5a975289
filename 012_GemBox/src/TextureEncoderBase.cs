/*
 * Shared encode path for texture formats. It picks source and target mappings from the per-format
 * tables, builds one combined PixelConverter chain, rents a pooled buffer, fills it with the image
 * pixels, converts them in place and hands the buffer to EncodeCore. Subclasses supply the tables,
 * the entry length of a mapping and the final encoding step. The rented buffer goes back to the
 * pool in finally, even when encoding throws.
 */
using System;
using System.Buffers;
using System.Collections.Generic;

#region TextureEncoderBase

internal abstract class TextureEncoderBase<T> : ImageEncoder2
{
	#region Constructors

	private protected TextureEncoderBase(EncodeOptions options) : base(options)
	{
	}

	#endregion
	#region Methods

	protected abstract IDictionary<ImageFormat2, BiMap<PixelFormat2, T>> GetEncodingTables();

	protected abstract int GetEntryLength(T mapping);

	protected abstract void EncodeCore(RasterImage image, ArraySegment<byte> data, T sourceMapping, T targetMapping, PixelFormat2 format);

	public sealed override void Encode(RasterImage image, Action<ArraySegment<byte>> readPixels = null, PixelFormat2 format = PixelFormat2.Default, PixelConverter converter = null, ArrayPool<byte> pool = null)
	{
		if (pool == null)
			pool = ArrayPool<byte>.Shared;

		byte[] buffer = null;
		try
		{
			// A default format means keeping the image's own format.
			if (format == default)
				format = image.GetFormat();

			T sourceMapping, targetMapping;
			PixelConverter pixelConverter;
			if (format != image.GetFormat())
			{
				// When khy() holds, each side keeps its own mapping and the source table's
				// converter; otherwise both use the target mapping, and the image is first
				// converted to the requested format.
				if (khy())
				{
					EncodedPayload<T> source = GetEncodedPayload(image.GetFormat());
					sourceMapping = source.albb;
					targetMapping = GetEncodedPayload(format).albb;
					pixelConverter = source.albc;
				}
				else
				{
					EncodedPayload<T> target = GetEncodedPayload(format);
					sourceMapping = targetMapping = target.albb;
					PixelConverter formatConverter = PixelConverter.GetConverter(image.GetFormat(), format);
					// When amoo holds for the image format but not the target, the converter is
					// given the image palette.
					if (ImageMath.amoo(image.GetFormat()) && !ImageMath.amoo(format))
						formatConverter = formatConverter.WithPalette(image.GetPalette());
					pixelConverter = PixelConverter.Combine(formatConverter, target.albc);
				}
			}
			else
			{
				EncodedPayload<T> payload = GetEncodedPayload(format);
				sourceMapping = targetMapping = payload.albb;
				pixelConverter = payload.albc;
			}

			if (ImageMath.amoo(image.GetFormat()) && pixelConverter != null)
				pixelConverter = pixelConverter.WithPalette(image.GetPalette());

			pixelConverter = PixelConverter.Combine(converter, pixelConverter);

			// A colour key is added only when amyr rejects khx() and the key's red, green and blue
			// are not all zero; its alpha is not checked.
			if (!ValueChecks.amyr(khx()))
			{
				PaletteEntry colorKey = khv().gco();
				colorKey.sku(out byte alpha, out byte red, out byte green, out byte blue);
				if (red != 0 || green != 0 || blue != 0)
				{
					PixelConverter colorKeyConverter = PixelConverter.CreateColorKey(format, red, green, blue);
					pixelConverter = PixelConverter.Combine(pixelConverter, colorKeyConverter);
				}
			}

			// The stride is the largest of the source row, the converter's output row and a row of
			// the mapping's entry length, so the buffer can hold any of these layouts.
			int sourceStride = ImageMath.amor(image.GetFormat(), image.Width());
			int stride = pixelConverter == null ? sourceStride : Math.Max(sourceStride, pixelConverter.GetStride(image.Width()));
			stride = Math.Max(stride, ImageMath.amor(GetEntryLength(sourceMapping), image.Width()));

			// The rented array may be longer than asked for; pixels covers only the source rows,
			// while EncodeCore later receives the whole rented array.
			buffer = pool.Rent(stride * image.__n0eeaa02d111b4e8164b8bcec());
			var pixels = new ArraySegment<byte>(buffer, 0, sourceStride * image.__n0eeaa02d111b4e8164b8bcec());
			// A caller-supplied readPixels fills the segment; otherwise BlockWriter.ked fills it
			// from the image.
			if (readPixels != null)
				readPixels(pixels);
			else
				BlockWriter.ked(image, pool, pixels, PixelFormat2.Default, (PixelConverter)null, default(BlockLayout));

			if (pixelConverter != null)
				pixelConverter.Convert(buffer, 0, image.Width(), image.__n0eeaa02d111b4e8164b8bcec());

			EncodeCore(image, new ArraySegment<byte>(buffer), sourceMapping, targetMapping, format);
		}
		finally
		{
			if (buffer != null)
				pool.Return(buffer, false);
		}
	}

	private EncodedPayload<T> GetEncodedPayload(PixelFormat2 format)
	{
		// Looks first in the table for khv().gcc(), then falls back to the ImageFormat2.Unknown
		// table.
		if (GetEncodingTables().TryGetValue(khv().gcc(), out BiMap<PixelFormat2, T> table) && table.TryGetValue(format, out EncodedPayload<T> payload))
			return payload;

		return GetEncodingTables()[ImageFormat2.Unknown][format];
	}

	#endregion
}

#endregion
