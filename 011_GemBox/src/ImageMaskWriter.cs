/*
 * Masks out matched regions of PDF images. ApplyMasks gets each image with its matches from axgu
 * and calls ApplyMask, which turns every matched quad into a polygon in pixel coordinates. Images
 * with a DCTDecode filter, or a filter from JPXDecode to JBIG2Decode, are decoded, passed with the
 * polygons to TextEncodings.aqox and re-encoded. All other images have their decoded samples
 * edited in place from a per-pixel alpha grid, where 0 means fully covered and 255 untouched:
 * covered image pixels get fill values, and soft mask and mask samples are multiplied by alpha.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;

internal static partial class ImageMaskWriter
{
    /// <summary>
    /// Lazily yields one point array per matched quad. The outline goes through the element
    /// transform and then the image scale, while each quad goes through the binding first and then
    /// the same two. outline.mlu(quad) then gives the points.
    /// </summary>
    private static IEnumerable<Vector2[]> GetPolygons(IList<ContentQueries.ContentMatch<ImageElement>> matches)
    {
        for (var matchIndex = 0; matchIndex < matches.Count; matchIndex++)
        {
            var match = matches[matchIndex];
            var element = match.GetElement();
            var binding = match.GetBinding();
            var image = element.GetImageObject();
            var outline = element.InflateOutline();
            var transform = element.GetTransform();
            binding.IsInvertible();
            transform.IsInvertible();
            // Diagonal mif and mih with zero offsets, so with mif 200 and mih 100 the point (0.5,
            // 0.5) maps to (100, 50).
            var imageTransform = new AffineTransform2(image.mif(), 0, 0, image.mih(), 0, 0);
            transform.TransformQuad(ref outline);
            imageTransform.TransformQuad(ref outline);
            for (var index = 0; index < match.GetMatches().Count; index++)
            {
                var quad = match.GetMatches()[index];
                binding.TransformQuad(ref quad);
                transform.TransformQuad(ref quad);
                imageTransform.TransformQuad(ref quad);
                var points = outline.mlu(quad);
                for (var pointIndex = 0; pointIndex < points.Length; pointIndex++)
                {
                    var point = points[pointIndex];
                    // Flips Y against mih so that the points index the covered and alpha grids by
                    // row; with mih 100, Y 30 lands at 70.
                    point.Y = image.mih() - point.Y;
                    points[pointIndex] = point;
                }
                yield return points;
            }
        }
    }

    /// <summary>
    /// Counts how many of the four grid points at pixel (column, row)'s corners are covered. The
    /// grid is one point larger in each direction, so column + 1 and row + 1 stay in range for
    /// every pixel.
    /// </summary>
    private static int CountCoveredCorners(bool[,] covered, int column, int row)
    {
        var count = 0;
        if (covered[row, column])
            count++;
        if (covered[row, column + 1])
            count++;
        if (covered[row + 1, column])
            count++;
        if (covered[row + 1, column + 1])
            count++;
        return count;
    }

    /// <summary>
    /// Used only for partly covered pixels. The caller's corners buffer is refilled instead of
    /// allocated per pixel. Among the polygons that avoa accepts for the pixel center, the largest
    /// avnz value for the square is kept: 0.25 gives 255 - 63.75, which truncates to 191. A center
    /// lying in no polygon gives 255.
    /// </summary>
    private static byte GetPixelAlpha(Vector2[][] polygons, Vector2[] corners, int x, int y)
    {
        var center = new Vector2(x + 0.5f, y + 0.5f);
        corners[0] = new Vector2(x, y);
        corners[1] = new Vector2(x + 1, y);
        corners[2] = new Vector2(x + 1, y + 1);
        corners[3] = new Vector2(x, y + 1);

        var coverage = 0f;
        foreach (var polygon in polygons)
        {
            if (Matrix3x2Factory.avoa(polygon, center, true))
            {
                var area = Matrix3x2Factory.avnz(polygon, corners);
                if (coverage < area)
                    coverage = area;
            }
        }
        return (byte)(255 - 255 * coverage);
    }

    /// <summary>
    /// Returns position plus size, so the points (2, 3) and (5, 1) give (2, 1, 3, 2). Needs at
    /// least one point, because points[0] is read unconditionally.
    /// </summary>
    private static Bounds3 GetBounds(IList<Vector2> points)
    {
        var minX = points[0].X;
        var maxX = points[0].X;
        var maxY = points[0].Y;
        var minY = points[0].Y;
        for (var index = 1; index < points.Count; index++)
        {
            var point = points[index];
            if (point.Y < minY)
                minY = point.Y;
            if (point.Y > maxY)
                maxY = point.Y;
            if (point.X < minX)
                minX = point.X;
            if (point.X > maxX)
                maxX = point.X;
        }
        return new Bounds3(minX, minY, maxX - minX, maxY - minY);
    }

    private static void ApplyMask(PdfImage image, IList<ContentQueries.ContentMatch<ImageElement>> matches)
    {
        // With no matches, the image is left untouched before any polygon work.
        if (matches.Count == 0)
            return;

        var polygons = GetPolygons(matches).ToArray();

        var pool = ArrayPool<byte>.Shared;

        // These encodings are re-encoded from a decoded bitmap instead of having their sample
        // stream rewritten, and JPEG is the requested format.
        if (image.__n134d211ec1f5141df25a11ca().cfsb.rry().Any(filter => (filter.FilterType == FilterName.DCTDecode) || (filter.FilterType >= FilterName.JPXDecode && filter.FilterType <= FilterName.JBIG2Decode)))
        {
            ReencodeWithMask(image, polygons, pool, ImageFormat2.Jpeg);
            return;
        }

        // Boxes are built once so that the cheap caln test rejects most grid points before avoa
        // runs.
        var bounds = polygons.Select(GetBounds).ToArray();
        var polygonCount = polygons.Length;
        var width = image.mif();
        var height = image.mih();

        // Grid points sit on pixel corners, so a width by height image needs (height + 1) by
        // (width + 1) of them. Each point stops at the first polygon that covers it.
        var covered = new bool[height + 1, width + 1];
        for (var y = 0; y < height + 1; y++)
        {
            for (var x = 0; x < width + 1; x++)
            {
                var point = new Vector2(x, y);
                for (var index = 0; index < polygonCount; index++)
                {
                    if (bounds[index].caln(point) && Matrix3x2Factory.avoa(polygons[index], point, true))
                    {
                        covered[y, x] = true;
                        break;
                    }
                }
            }
        }

        // Determine alpha values for each pixel from the covered grid points,
        // by calculating the area which is intersecting the path.
        var alpha = new byte[height, width];
        var corners = new Vector2[4];
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                var count = CountCoveredCorners(covered, x, y);
                // With no covered corner a pixel stays at 255, with all four it gets 0, and only
                // mixed pixels pay for GetPixelAlpha.
                alpha[y, x] = count switch
                {
                    0 => 255,
                    4 => 0,
                    _ => GetPixelAlpha(polygons, corners, x, y),
                }
                ;
            }
        }

        // The image's own samples are not multiplied: only alpha 0 pixels take the fill values, so
        // partly covered pixels keep their color.
        var fill = GetFillValues(image);
        ApplyMaskToImage(image, alpha, false, fill);

        // When mip() is true, the mask updates and mask creation below are all skipped.
        if (image.mip())
        {
            return;
        }

        // Mask samples are multiplied by alpha. ApplyMaskToImage reads each mask's own size, so
        // alpha is resized to it.
        var softMask = image.cfah;
        if (softMask != null)
            ApplyMaskToImage(softMask, alpha, true, null);

        var mask = image.cfag;
        if (mask != null)
            ApplyMaskToImage(mask, alpha, true, null);

        // A mask image is added only when miv() is null and aube gives no version or one above
        // Unknown10.
        if (image.miv() == null)
        {
            var version = image.cfia.aube();
            if (!version.HasValue || version.Value > PdfVersion.Unknown10)
                CreateMaskImage(image, alpha, pool);
        }
    }

    /// <summary>
    /// Chooses the bytes written into fully covered pixels. If the image has a soft mask or mask,
    /// or no decode array, it returns one pixel of zeros: bytes per component rounded up, times the
    /// component count. For example, 8 bits with 3 components gives 3 bytes. Otherwise each decode
    /// range contributes its midpoint.
    /// </summary>
    private static byte[] GetFillValues(PdfImage image)
    {
        var softMask = image.cfah;
        var mask = image.cfag;
        var decode = image.miv();

        var filter = image.__n134d211ec1f5141df25a11ca().bikd().rry().akfw(out var filterIndex);
        // JPXDecode data counts as 8 bits per component; otherwise mil() is used, or 1 when it has
        // no value.
        var bitsPerComponent = (filter?.FilterType == FilterName.JPXDecode) ? 8 : (image.mil() ?? 1);

        if (softMask != null || mask != null || decode == null)
        {
            var byteCount = ((bitsPerComponent + 7) / 8) * (image.cfaf?.__n5a23ccf5a2f20b67433208c4() ?? 1);
            return Enumerable.Repeat((byte)0, byteCount).ToArray();
        }

        var midpoints = decode.Select(range => (range.aqqf + range.aqqg) / 2).ToArray();

        switch (bitsPerComponent)
        {
            case 1:
            case 2:
            case 4:
            case 8:
                return midpoints.Select(value => (byte)value).ToArray();

            case 16:
                // At 16 bits each midpoint is stored big-endian, so 0x1234 becomes 0x12 then 0x34.
                // Any other depth throws NotSupportedException, which propagates out of ApplyMask.
                var bytes = new byte[midpoints.Length * 2];
                for (var index = 0; index < midpoints.Length; index++)
                {
                    var value = midpoints[index];
                    bytes[index * 2] = (byte)(value >> 8);
                    bytes[index * 2 + 1] = (byte)value;
                }
                return bytes;

            default:
                throw new NotSupportedException();
        }
    }

    // Remove all color/grayscale data of the image and apply path geometry as the only image data.
    private static PdfImage CreateMaskImage(PdfImage image, byte[,] alpha, ArrayPool<byte> pool)
    {
        var version = image.cfia.aube();
        // This is the same test ApplyMask makes before calling, so from there the mask is always 8
        // bits per component.
        var useFullDepth = !version.HasValue || version.Value > PdfVersion.Unknown10;
        var width = image.mif();
        var height = image.mih();

        var source = image;
        var bitsPerComponent = useFullDepth ? 8 : 1;

        var maskImage = (PdfImage)(useFullDepth ? source.__ne55b61bc7f2055ac90809b8b(bitsPerComponent) : source.__n74b552e5993e9355f011283f());
        // ComputeRowBytes pads each row, and the rented buffer may be longer, so only the first
        // length bytes are set and written.
        var length = PixelFormatExtensions.ComputeRowBytes(bitsPerComponent, width) * height;
        var data = pool.Rent(length);
        try
        {
            // Data with all pixels set to 0 means all of them is drawn, so we initialize to 255 which means not to draw any.
            for (var index = 0; index < length; index++)
                data[index] = 255;

            // Apply path geometry as data.
            ApplyMaskToData(data, alpha, width, height, bitsPerComponent, true, null);

            // The stream is disposed before the finally block returns the buffer to the pool.
            using (var stream = maskImage.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
                stream.Write(data, 0, length);
        }
        finally
        {
            pool.Return(data);
        }

        return maskImage;
    }

    private static void ReencodeWithMask(PdfImage image, Vector2[][] polygons, ArrayPool<byte> pool, ImageFormat2 format)
    {
        var decoder = new PdfImageDecoder(image, egq.aspz.asql(), null, pool, ObjectSource2.Default);

        // Scale path geometry to the image size if it's composed of multiple images and the size differs.
        var scale = Matrix3x2.Identity;
        // Polygons were built on the mif by mih grid. A 400 by 200 decode of a 200 by 100 image
        // scales both axes by 2, so (10, 5) becomes (20, 10).
        if (decoder.Width() != image.mif() || decoder.Height() != image.mih())
            scale = Matrix3x2.CreateScale((float)decoder.Width() / image.mif(), (float)decoder.Height() / image.mih());

        var bitmap = new bks(decoder, pool);

        if (!scale.IsIdentity)
        {
            var scaled = new Vector2[polygons.Length][];
            for (var index = 0; index < polygons.Length; index++)
            {
                var polygon = polygons[index];
                var scaledPolygon = scaled[index] = new Vector2[polygon.Length];
                for (var pointIndex = 0; pointIndex < polygon.Length; pointIndex++)
                    scaledPolygon[pointIndex] = MatrixHelper.bvjr(scale, polygon[pointIndex]);
            }
            polygons = scaled;
        }

        // The bitmap and the possibly scaled polygons go to TextEncodings.aqox before the bitmap
        // is encoded.
        var saveOptions = new SpreadsheetSaveOptions();
        saveOptions.beyg(bitmap);
        saveOptions.beyi(polygons);
        TextEncodings.aqox.SaveWithSpreadsheetOptions(saveOptions);

        // JPEG is DCT based encoding, which is not suitable for vector-like images.
        if (format == ImageFormat2.Jpeg && PixelFormatExtensions.HasAlpha(decoder.PixelFormat()))
            format = ImageFormat2.Png;

        using var stream = new MemoryStream();
        var drawContext = new DrawContext2();
        drawContext.bnxm(format);
        drawContext.cfuq = new[] { bitmap };
        drawContext.bnxo(PixelFormat2.Default);
        drawContext.bnxk(stream);
        TextEncodings.aqox.SaveWithImageOptions(drawContext);
        // Rewound so that aup.vgl reads the encoded data from its first byte.
        stream.Position = 0L;

        // The image gets cleared and filled with the stream content.
        image.__n134d211ec1f5141df25a11ca().Clear();
        image.__n7b348275aa4a546d96ca70fa();

        aup.vgl(image, stream, ImageLoadOptions2.cabw(), TextEncodings.aqox, pool);
    }

    /// <summary>
    /// Edits decoded samples in place. Byte-aligned pixels sit at (y * width + x) * bytesPerPixel
    /// with no row padding. Sub-byte pixels use padded rows from ComputeRowBytes and fill each byte
    /// from its high bits down.
    /// </summary>
    private static void ApplyMaskToData(byte[] data, byte[,] alpha, int width, int height, int bitsPerPixel, bool multiply, byte[]? fill)
    {
        // This replaces only the local alpha, so the caller's image-sized grid is kept for the
        // next image or mask.
        ResizeMask(ref alpha, width, height);

        if (bitsPerPixel % 8 == 0)
        {
            var bytesPerPixel = bitsPerPixel / 8;

            if (multiply)
            {
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var value = alpha[y, x];
                        if (value != 255)
                        {
                            var offset = (y * width + x) * bytesPerPixel;
                            for (var index = 0; index < bytesPerPixel; index++)
                            {
                                // Integer scaling by alpha / 255: a sample of 200 with alpha 128
                                // becomes 25600 / 255 = 100.
                                data[offset + index] = (byte)(data[offset + index] * value / 255);
                            }
                        }
                    }
                }
            }
            else
            {
                // Only alpha 0 pixels are written. fill needs at least bytesPerPixel bytes, and
                // null means zeros.
                fill ??= Enumerable.Repeat((byte)0, bytesPerPixel).ToArray();
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        if (alpha[y, x] == 0)
                        {
                            var offset = (y * width + x) * bytesPerPixel;
                            for (var index = 0; index < bytesPerPixel; index++)
                            {
                                data[offset + index] = fill[index];
                            }
                        }
                    }
                }
            }
        }
        else
        {
            var rowBytes = PixelFormatExtensions.ComputeRowBytes(bitsPerPixel, width);
            var pixelsPerByte = 8 / bitsPerPixel;

            byte mask = bitsPerPixel switch
            {
                1 => 0b_1000_0000,
                2 => 0b_1100_0000,
                4 => 0b_1111_0000,
                _ => throw new NotSupportedException(),
            }
            ;

            var divisor = bitsPerPixel switch
            {
                1 => 256d,
                2 => 64d,
                4 => 16d,
                _ => throw new NotSupportedException(),
            }
            ;

            if (multiply)
            {
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        if (alpha[y, x] != 255)
                        {
                            // For 2 bits and x = 5: 4 pixels per byte, byte 1 of the row, shift 2,
                            // so the slot is mask >> 2 = 0b0011_0000.
                            var byteIndex = (y * rowBytes) + (x / pixelsPerByte);
                            var shift = (x % pixelsPerByte) * bitsPerPixel;

                            // Rounds alpha to a level capped at the top level. For example, 128 /
                            // 64 + 0.5 = 2.5 truncates to 2, then moves to the slot as
                            // 0b0010_0000.
                            byte level = (byte)Math.Min(alpha[y, x] / divisor + 0.5, (1 << bitsPerPixel) - 1);
                            level <<= 8 - bitsPerPixel - shift;

                            // keep is all ones outside the slot and the level inside it
                            // (0b1110_1111 in the example), so the AND can only lower the sample.
                            var keep = (byte)~(mask >> shift);
                            keep |= level;

                            data[byteIndex] &= keep;
                        }
                    }
                }
            }
            else
            {
                // The fill value is repeated in every slot, so masking with the slot's bits works
                // for any x.
                var fillBits = ExpandFillValue(fill, bitsPerPixel);
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        if (alpha[y, x] == 0)
                        {
                            var byteIndex = (y * rowBytes) + (x / pixelsPerByte);
                            var shift = (x % pixelsPerByte) * bitsPerPixel;

                            var bits = (byte)(mask >> shift);
                            var clear = (byte)~bits;
                            var set = (byte)(bits & fillBits);

                            data[byteIndex] &= clear;
                            data[byteIndex] |= set;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats the low bitsPerPixel bits of fill[0] across a byte: for 2 bits, 0b10 becomes
    /// 0b1010_1010, and any nonzero 1-bit value gives 255. Null gives 0.
    /// </summary>
    private static byte ExpandFillValue(byte[]? fill, int bitsPerPixel)
    {
        if (fill == null)
            return 0;

        var value = (int)fill[0];

        switch (bitsPerPixel)
        {
            case 1:
                value &= 0b_0000_0001;
                return (value == 0) ? (byte)0 : (byte)255;

            case 2:
                value &= 0b_0000_0011;
                return (byte)((value << 6) | (value << 4) | (value << 2) | value);

            case 4:
                value &= 0b_0000_1111;
                return (byte)((value << 4) | value);

            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// When the size differs, alpha is replaced with a bilinear resample. The grid is flattened row
    /// by row into a pooled one-channel buffer, scaled, then copied into a new array.
    /// </summary>
    private static void ResizeMask(ref byte[,] alpha, int width, int height)
    {
        var sourceHeight = alpha.GetLength(0);
        var sourceWidth = alpha.GetLength(1);
        if (sourceHeight == height && sourceWidth == width)
            return;

        var pool = ArrayPool<byte>.Shared;

        var source = pool.Rent(sourceWidth * sourceHeight);
        {
            var index = 0;
            for (var y = 0; y < sourceHeight; y++)
            {
                for (var x = 0; x < sourceWidth; x++)
                {
                    source[index++] = alpha[y, x];
                }
            }
        }

        var target = pool.Rent(width * height);
        PixelScaler.ScaleBilinear(1, source, 0, sourceWidth, sourceHeight, target, 0, width, height);
        pool.Return(source);

        alpha = new byte[height, width];
        var targetIndex = 0;
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                alpha[y, x] = target[targetIndex++];
            }
        }
        pool.Return(target);
    }

    /// <summary>
    /// Reads the whole decoded stream, edits it and writes it back. bitsPerPixel is bits per
    /// component times component count, so 8 and 3 give 24. A NotSupportedException is caught
    /// before the write-back, leaving the original samples in place.
    /// </summary>
    private static void ApplyMaskToImage(PdfImage image, byte[,] alpha, bool multiply, byte[]? fill)
    {
        var pool = ArrayPool<byte>.Shared;

        byte[]? data = null;
        try
        {
            var filter = image.__n134d211ec1f5141df25a11ca().bikd().rry().akfw(out var filterIndex);
            var bitsPerComponent = (filter?.FilterType == FilterName.JPXDecode) ? 8 : (image.mil() ?? 1);

            // If there are more components then 1, influences number of bytes per component, and total number of bytes per 1 pixel.
            var bitsPerPixel = bitsPerComponent * (image.cfaf?.__n5a23ccf5a2f20b67433208c4() ?? 1);
            var width = image.mif();
            var height = image.mih();
            var length = PixelFormatExtensions.ComputeRowBytes(bitsPerPixel, width) * height;
            data = pool.Rent(length);

            using (var stream = image.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
                BinaryIO.bijg(stream, data, 0, length);

            ApplyMaskToData(data, alpha, width, height, bitsPerPixel, multiply, fill);

            // Replace old data with modified data containing possibly empty parts of the image as well.
            using (var stream = image.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
                stream.Write(data, 0, length);
        }
        catch (NotSupportedException)
        {
            // Just don't set path geometry as mask.
        }
        finally
        {
            if (data != null)
                pool.Return(data);
        }
    }

    /// <summary>
    /// Masks each image in turn with the matches axgu pairs it with.
    /// </summary>
    public static void ApplyMasks(ImageContext context, IList<Bounds4> regions)
    {
        foreach (var entry in axgu(context, regions))
            ApplyMask(entry.Key, entry.Value);
    }
}
