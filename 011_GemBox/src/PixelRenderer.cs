/*
 * Prepares an image's pixel bytes in a pooled buffer and passes them to a subclass for output.
 * Render picks source and target table values for the image's format and the requested format. It
 * folds conversion, palette, caller and background adjustments into one Adjustment, fills the
 * buffer from the image or from a caller callback, applies the adjustment in place, and hands the
 * buffer to ApplyPixels. Subclasses supply the per-format table, the stride of a table value and
 * the final pixel step.
 */
using System;
using System.Buffers;
using System.Collections.Generic;

internal abstract class PixelRenderer<TValue> : ExportContext
{
    private protected PixelRenderer(DrawContext2 context) : base(context)
    {
    }

    public sealed override void Render(BitmapInfo image, System.Action<System.ArraySegment<byte>> fill = null, PixelFormat2 format = PixelFormat2.Default, Adjustment adjustment = null, System.Buffers.ArrayPool<byte> pool = null)
    {
        // A null pool falls back to ArrayPool<byte>.Shared, and this same pool both rents and
        // returns the buffer.
        if (pool == null)
            pool = ArrayPool<byte>.Shared;

        Adjustment effective;
        byte[] buffer = null;

        try
        {
            // Default is replaced by the value image.__ncb63664b4702c9e0ea5867bd() returns, so the
            // comparison below takes the same-format branch.
            if (format == PixelFormat2.Default)
                format = image.__ncb63664b4702c9e0ea5867bd();

            TValue sourceValue, targetValue;

            if (format != image.__ncb63664b4702c9e0ea5867bd())
            {
                // When bkdh() is true, the source and target values come from their own table
                // entries and only the source entry's adjustment is kept. Otherwise both values
                // come from the target entry, and an adjustment from Adjustment.aeqk is combined
                // with that entry's adjustment.
                if (this.bkdh())
                {
                    TaggedValue<TValue> sourceMapping = this.GetFormatEntry(image.__ncb63664b4702c9e0ea5867bd());
                    sourceValue = sourceMapping.bmud;
                    targetValue = this.GetFormatEntry(format).bmud;
                    effective = sourceMapping.bmue;
                }
                else
                {
                    TaggedValue<TValue> targetMapping = this.GetFormatEntry(format);
                    sourceValue = targetValue = targetMapping.bmud;

                    Adjustment conversion = Adjustment.aeqk(image.__ncb63664b4702c9e0ea5867bd(), format);

                    if (PixelFormatExtensions.HasPalette(image.__ncb63664b4702c9e0ea5867bd()) && !PixelFormatExtensions.HasPalette(format))
                        conversion = conversion.__nd1550a34c0095b8a19790e7c(image.__nad8ddb34ac7be033f47fb831());

                    effective = Adjustment.aeql(conversion, targetMapping.bmue);
                }
            }
            else
            {
                // With matching formats, one table entry supplies both values and the adjustment.
                TaggedValue<TValue> mapping = this.GetFormatEntry(format);
                sourceValue = targetValue = mapping.bmud;

                effective = mapping.bmue;
            }

            // For a palette image, any non-null adjustment is passed through
            // __nd1550a34c0095b8a19790e7c with the image's __nad8ddb34ac7be033f47fb831() value.
            // The caller's adjustment is then passed to aeql as the first argument.
            if (PixelFormatExtensions.HasPalette(image.__ncb63664b4702c9e0ea5867bd()) && effective != null)
                effective = effective.__nd1550a34c0095b8a19790e7c(image.__nad8ddb34ac7be033f47fb831());

            effective = Adjustment.aeql(adjustment, effective);

            if (!FormatDetector.abyq(this.bkdg()))
            {
                BackgroundType background = this.bkde().bnxx();
                background.zli(out byte alpha, out byte red, out byte green, out byte blue);

                // Only a background with a nonzero red, green or blue adds a tint; alpha plays no
                // part in this test, so a black background adds nothing.
                if (red != 0 || green != 0 || blue != 0)
                {
                    Adjustment tint = Adjustment.aeqj(format, red, green, blue);
                    effective = Adjustment.aeql(effective, tint);
                }
            }

            int rowBytes = PixelFormatExtensions.GetRowBytes(image.__ncb63664b4702c9e0ea5867bd(), image.__n5938d88a174279a64180e20d());

            // A buffer row is the largest of the image's row bytes, the size the adjustment
            // reports for the image width, and the row size from the source value's stride. For
            // example, 40, 60 and 48 give 60 bytes per row, times the image height.
            int bufferRowBytes = effective == null ? rowBytes : Math.Max(rowBytes, effective.__n4cbcabd0e78f596d36dae07e(image.__n5938d88a174279a64180e20d()));
            bufferRowBytes = Math.Max(bufferRowBytes, PixelFormatExtensions.ComputeRowBytes(this.GetStride(sourceValue), image.__n5938d88a174279a64180e20d()));

            // ArrayPool may return a longer array than requested. The fill or copy sees only
            // rowBytes times the height, while ApplyPixels receives the whole rented array.
            buffer = pool.Rent(bufferRowBytes * image.__ne32ca760cf7a20f2481cd73e());

            if (fill != null)
            {
                fill.Invoke(new ArraySegment<byte>(buffer, 0, rowBytes * image.__ne32ca760cf7a20f2481cd73e()));
            }
            else
            {
                ArraySegment<byte> segment = new ArraySegment<byte>(buffer, 0, rowBytes * image.__ne32ca760cf7a20f2481cd73e());
                // Without a callback, Blitter.aolc fills the same segment from the image.
                Blitter.aolc(image, pool, segment, PixelFormat2.Default, null, default(BlitOptions));
            }

            // The adjustment works in place on the buffer from offset 0, over the image's width
            // and height.
            if (effective != null)
                effective.__nd2845ae1242f7ef45f787088(buffer, 0, image.__n5938d88a174279a64180e20d(), image.__ne32ca760cf7a20f2481cd73e());

            this.ApplyPixels(image, new ArraySegment<byte>(buffer), sourceValue, targetValue, format);
        }
        finally
        {
            // The finally block returns the buffer even when a step throws, and the null check
            // covers failures that happen before Rent.
            if (buffer != null)
                pool.Return(buffer);
        }
    }

    /// <summary>
    /// Looks first in the table for bkde().bnxl(), then in the Unknown table when that table has no
    /// entry for the format. The fallback uses the indexers, so a format missing there as well
    /// throws rather than returning a default.
    /// </summary>
    private TaggedValue<TValue> GetFormatEntry(PixelFormat2 format)
    {
        if (this.GetFormatTable().TryGetValue(this.bkde().bnxl(), out FormatMap<PixelFormat2, TValue> formats) && formats.TryGetValue(format, out TaggedValue<TValue> entry))
            return entry;

        return this.GetFormatTable()[ImageFormat2.Unknown][format];
    }

    protected abstract IDictionary<ImageFormat2, FormatMap<PixelFormat2, TValue>> GetFormatTable();
    protected abstract int GetStride(TValue value);
    protected abstract void ApplyPixels(BitmapInfo image, ArraySegment<byte> pixels, TValue sourceValue, TValue targetValue, PixelFormat2 format);
}
