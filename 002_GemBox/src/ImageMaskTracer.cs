/*
 * Cuts regions given as page quads out of the images they overlap. ApplyQuadMasks hands each image
 * and its matched quads to MaskOverlappingImages, which maps the quads into the image's pixel
 * grid. Images with codec-based filters are then decoded, traced and re-encoded by
 * TraceMaskedImage. Other images get a per-pixel opacity grid (255 untouched, 0 fully covered)
 * built from polygon tests on pixel corners. That grid is written into the decoded samples, with
 * covered pixels replaced by a matte color, and then into an existing soft or explicit mask or a
 * newly created soft mask; pixel buffers are rented from the shared ArrayPool and returned after
 * use.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using static ContentElementExtensions;

#pragma warning disable IDE1006 // Naming Styles

static partial class ImageMaskTracer
{
    #region Imagemask

    // Transforms the quads of every image content into the pixel space of its image.
    private static IEnumerable<Vector2[]> PerformCoordinateTransforms(IList<QuadMatch<PdfImageContent>> images)
    {
        for (int i = 0; i < images.Count; i++)
        {
            var match = images[i];
            var content = match.GetElement();
            var matrix = match.GetMatrix();
            var image = content.Image;
            var bounds = content.GetStrokedBounds();
            var transform = content.Transform;
            // Both matrices are inverted so a quad goes from page space back through the match
            // matrix and then through the content transform into the image's unit square; the
            // width-by-height scale then maps that square onto pixels.
            matrix.Invert();
            transform.Invert();
            var imageMatrix = new PdfMatrix(image.Width, 0, 0, image.Height, 0, 0);
            transform.Transform(ref bounds);
            // The stroked bounds go through the inverted content transform and the pixel scale, so
            // intersecting each quad with them below clips the quad to the image area.
            imageMatrix.Transform(ref bounds);

            for (int j = 0; j < match.GetQuads().Count; j++)
            {
                var quad = match.GetQuads()[j];
                matrix.Transform(ref quad);
                transform.Transform(ref quad);
                imageMatrix.Transform(ref quad);
                var polygon = bounds.Intersect(quad);
                for (int k = 0; k < polygon.Length; k++)
                {
                    var point = polygon[k];
                    // PDF image space runs upward while pixel rows run downward, so Y is flipped:
                    // with a height of 100, y = 10 becomes 90.
                    point.Y = image.Height - point.Y;
                    polygon[k] = point;
                }
                // Yields one clipped polygon per quad, lazily; MaskOverlappingImages materialises
                // the sequence once with ToArray.
                yield return polygon;
            }
        }
    }

    /// <summary>
    /// Counts how many of the four corners of pixel (x, y) lie inside a polygon; the corner grid is
    /// one larger than the image in each direction, so x + 1 and y + 1 stay in range.
    /// </summary>
    private static int GetPointCornerCount(bool[,] points, int x, int y)
    {
        int count = 0;
        // 0 1
        // # #
        if (points[y, x] == true) count++;
        // 0 #
        // # 1
        if (points[y, x + 1] == true) count++;
        // # 0
        // 1 #
        if (points[y + 1, x] == true) count++;
        // # #
        // # 0
        if (points[y + 1, x + 1] == true) count++;
        return count;
    }

    /// <summary>
    /// Called only for pixels with one to three covered corners. Among the polygons that contain
    /// the pixel's center, the largest overlap with the unit pixel square sets the opacity: an
    /// overlap of 0.5 gives 255 - 127.5, cast to 127. If no polygon contains the center, the pixel
    /// keeps 255, so slivers that miss the center are ignored.
    /// </summary>
    private static byte GetAlpha(Vector2[][] edgeShapes, Vector2[] rect, int x, int y)
    {
        Vector2 center = new(x + 0.5f, y + 0.5f);
        // rect is a buffer owned by the caller and overwritten here for every pixel, which avoids
        // an allocation per pixel.
        rect[0] = new Vector2(x, y); // Top left.
        rect[1] = new Vector2(x + 1, y); // Top right.
        rect[2] = new Vector2(x + 1, y + 1); // Bottom right.
        rect[3] = new Vector2(x, y + 1); // Bottom left.
        float maxAreaRatio = 0;
        foreach (var edge in edgeShapes)
        {
            if (GeometryHelpers.ContainsPointInPolygon(edge, center, true))
			{
                var areaRatio = GeometryHelpers.GetOverlapArea(edge, rect);
                if (maxAreaRatio < areaRatio)
                    maxAreaRatio = areaRatio;
			}
        }
        return (byte)(255 - 255 * maxAreaRatio);
    }

    // Gets the bounding box of given points.
    private static PreciseRect BoundingBox(IList<Vector2> points)
    {
        // Needs at least one point, because the first point seeds all four extremes.
        float maxX = points[0].X, minX = maxX;
        float maxY = points[0].Y, minY = maxY;
        for (int i = 1; i < points.Count; i++)
        {
            var point = points[i];
            if (point.Y < minY) minY = point.Y;
            if (point.Y > maxY) maxY = point.Y;
            if (point.X < minX) minX = point.X;
            if (point.X > maxX) maxX = point.X;
        }
        return new PreciseRect(minX, minY, maxX - minX, maxY - minY);
    }

    private static void MaskOverlappingImages(PdfImage smallMask, IList<QuadMatch<PdfImageContent>> images)
    {
        // Nothing to mask without matched quads.
        if (images.Count == 0)
            return;

        // Transform coordinates for every image.
        var edgeShapes = PerformCoordinateTransforms(images).ToArray();
        ArrayPool<byte> arrayPool = ArrayPool<byte>.Shared;

        // Images with image-specific filters are decoded, traced and encoded again.
        if (smallMask.GetDictionary().Stream.Filters.Any(filter =>
            filter.FilterType == default ||
            filter.FilterType is PdfFilterType.CCITTFaxDecode or PdfFilterType.JBIG2Decode or PdfFilterType.DCTDecode or PdfFilterType.JPXDecode))
        {
            // JPEG is requested here; TraceMaskedImage switches to PNG when the decoded pixels
            // carry alpha.
            TraceMaskedImage(smallMask, edgeShapes, arrayPool, ImageFormat3.Jpeg);
            return;
        }

        // Bounding boxes give a cheap rejection before the full point-in-polygon test below.
        var edgeRects = edgeShapes.Select(BoundingBox).ToArray();
        int edgesCount = edgeShapes.Length;
        int smallMaskWidth = smallMask.Width;
        int smallMaskHeight = smallMask.Height;

        // Points are calculated relatively to mask image points and "point is on the right line" area.
        // ⠿ ⠿
        // ⠿ ⡇
        bool[,] points = new bool[smallMaskHeight + 1, smallMaskWidth + 1];
        for (int y = 0; y < smallMaskHeight + 1; y++)
        {
            for (int x = 0; x < smallMaskWidth + 1; x++)
            {
                var point = new Vector2(x, y);
                for (int i = 0; i < edgesCount; i++)
                {
                    if (edgeRects[i].Contains(point) && GeometryHelpers.ContainsPointInPolygon(edgeShapes[i], point, true))
                    {
                        // One containing polygon is enough to mark the corner, so the remaining
                        // polygons are skipped.
                        points[y, x] = true;
                        break;
                    }
                }
            }
        }

        var transparency = new byte[smallMaskHeight, smallMaskWidth];
        Vector2[] rectContainer = new Vector2[4];
        // for each pixel: four point cases
        for (int y = 0; y < smallMaskHeight; y++)
        {
            for (int x = 0; x < smallMaskWidth; x++)
            {
                // For example, if only corners (x, y) and (x + 1, y) are covered, the count is 2
                // and the pixel goes to GetAlpha.
                var count = GetPointCornerCount(points, x, y);

                // No covered corners keeps the pixel fully opaque (255), all four masks it fully
                // (0), and mixed pixels get a partial value.
                transparency[y, x] = count switch {
                    0 => 255,
                    4 => 0,
                    _ => GetAlpha(edgeShapes, rectContainer, x, y)
                };
            }
        }

        // Color written into fully covered pixels: zeros, or the midpoints of the decode ranges.
        // In this non-mask mode only pixels with opacity 0 change.
        var existingMask = GetRawEncodedData(smallMask);

        // Apply transparency immediately.
        ApplyTransparency(smallMask, transparency, isMask: false, mask: existingMask);

        // For an image mask, only its own samples are changed.
        if (smallMask.ImageMask)
            return;

        // Extra mask gets applied to existing mask.
        if (smallMask.SoftMask is { } softMask)
        {
            // Mask mode scales the existing soft mask's samples by opacity, so partly covered
            // pixels fade instead of switching off.
            ApplyTransparency(softMask, transparency, true, null);
            return;
        }

        if (smallMask.ExplicitMask is { } explicitMask)
        {
            // The explicit mask gets the same scaling, used only when there is no soft mask.
            ApplyTransparency(explicitMask, transparency, true, null);
            return;
        }

        if (smallMask.GetDecodeRanges() == null)
        {
            // Lastly, create soft mask on the image instead.
            var version = smallMask.Document.Version;
            // A new soft mask is made only when the image has no decode ranges and the document
            // version is unknown or above 1.4.
            if (version is null || version > PdfVersion.V1_4)
            {
                CreateSoftMask(smallMask, transparency, arrayPool);
            }
        }
    }
    
    private static byte[] GetRawEncodedData(PdfImage image)
    {
        var softMask = image.SoftMask;
        var explicitMask = image.ExplicitMask;
        var decodeRanges = image.GetDecodeRanges();
        // A JPX last filter counts as 8 bits per component; otherwise the declared
        // BitsPerComponent is used.
        var bitsPerComponent = image.GetDictionary().GetStream().Filters.GetLast(out _)?.FilterType == PdfFilterType.JPXDecode ? 8 : image.BitsPerComponent.Value;

        if (softMask != null || explicitMask != null || decodeRanges == null)
        {
            // Soft masks, explicit masks or images without decode ranges get an empty mask color.
            var colorantCount = image.ColorSpace?.ColorantCount ?? 1;
            // One zeroed slot per colorant, rounded up to whole bytes: 8-bit RGB gives (8 + 7) / 8
            // * 3 = 3 bytes, and 1-bit gray gives 1.
            var numberOfBytes = (bitsPerComponent + 7) / 8 * colorantCount;
            return Enumerable.Repeat<byte>(0, numberOfBytes).ToArray();
        }
        else
        {
            // Get matte color from decode ranges.
            var decodedMatteColors = decodeRanges.Select(x => (x.Min + x.Max) / 2).ToArray();
            switch (bitsPerComponent)
            {
                case 1:
                case 2:
                case 4:
                case 8:
                    // Sub-byte and 8-bit depths keep one byte per component, truncated by the
                    // cast.
                    return decodedMatteColors.Select(x => (byte)x).ToArray();
                case 16:
                    var byteMatteColorsArray = new byte[decodedMatteColors.Length * 2];
                    for (int i = 0; i < decodedMatteColors.Length; i++)
                    {
                        int x = decodedMatteColors[i];
                        // 16-bit components are stored big-endian: 0x1234 becomes 0x12 followed by
                        // 0x34.
                        byteMatteColorsArray[i * 2] = (byte)(x >> 8);
                        byteMatteColorsArray[i * 2 + 1] = (byte)(x);
                    }
                    return byteMatteColorsArray;
                default:
                    // Other depths throw, and the exception propagates out of
                    // MaskOverlappingImages.
                    throw new NotImplementedException();
            }
        }
    }

    private static PdfImage CreateSoftMask(PdfImage image, byte[,] opacityBytes, ArrayPool<byte> arrayPool)
    {
        var version = image.Document.Version;
        // An unknown version or one above 1.4 gives an 8-bit gray mask; otherwise the mask is
        // 1-bit.
        bool isGrayMask = version is null || version > PdfVersion.V1_4;
        int width = image.Width;
        int height = image.Height;
        IGraphicsContext context = image;
        int bitsPerComponent = isGrayMask ? 8 : 1;
        var newSoftMask = (PdfImage)(isGrayMask ? context.Slice(bitsPerComponent) : context.Clone3());
        var length = PixelFormatExtensions.ComputeStride(bitsPerComponent, width) * height;
        // The rented array may be longer than length, so only the first length bytes are filled
        // and written.
        var pixelBytes = arrayPool.Rent(length);
        try
        {
            // Prepare white mask.
            for (int i = 0; i < length; i++)
            {
                // 255 marks every pixel fully opaque before the opacity grid is applied.
                pixelBytes[i] = 255;
            }
            // Mask mode with no matte: each pixel is scaled by its opacity at 8 bits, or ANDed
            // with its rounded level at 1 bit.
            ApplyTransparency(pixelBytes, opacityBytes, width, height, bitsPerComponent, true, null);
            
            using (var stream = newSoftMask.GetDictionary().Stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            {
                stream.Write(pixelBytes, 0, length);
            }
        }
        finally
        {
            // The buffer is returned even if writing fails, since it belongs to the shared pool.
            arrayPool.Return(pixelBytes);
        }
        return newSoftMask;
    }

    private static void TraceMaskedImage(PdfImage image, Vector2[][] polygons, ArrayPool<byte> arrayPool, ImageFormat3 format)
    {
        var decoder = new PdfImageDecoder(image, FillColorState.Default.ToPdfColor(), (PdfImageContent)null, arrayPool);
        var scale = Matrix3x2.Identity;
        // The decoder may report a pixel size that differs from the dictionary's Width and Height,
        // while the polygons are in declared-pixel units and need scaling to match.
        if (decoder.GetPixelWidth() != image.Width || decoder.GetPixelHeight() != image.Height)
        {
            // The division runs on floats, so a decoded size of 300 against a
            // declared width of 200 gives a factor of 1.5.
            scale = Matrix3x2.CreateScale((float)decoder.GetPixelWidth() / image.Width, (float)decoder.GetPixelHeight() / image.Height);
        }

        var frame = new BitmapFrameHolder(decoder, arrayPool);
        if (!scale.IsIdentity)
        {
            // New arrays are built, so the caller's polygon arrays stay unchanged.
            var scaledPolygons = new Vector2[polygons.Length][];
            for (int i = 0; i < polygons.Length; i++)
            {
                var polygon = polygons[i];
                var scaledPolygon = scaledPolygons[i] = new Vector2[polygon.Length];
                for (int j = 0; j < polygon.Length; j++)
                {
                    scaledPolygon[j] = MatrixExtensions.TransformPoint(in scale, in polygon[j]);
                }
            }
            polygons = scaledPolygons;
        }

        var outline = new PathGeometry5();
        outline.SetOutline(frame);
        outline.SetPaths(polygons);
        RenderingProfile.Encoder.WriteTiff(outline);

        // JPEG has no alpha channel, so a decoded format with alpha is saved as PNG instead.
        if (format == ImageFormat3.Jpeg && PixelFormatExtensions.HasAlpha(decoder.GetPixelFormat()))
        {
            format = ImageFormat3.Png;
        }

        using (var stream = new MemoryStream())
        {
            var job = new EncodeJob();
            job.SetFormat(format);
            job.Frames = new[] { frame };
            job.SetPixelFormat(PixelFormat3.Default);
            job.SetStream(stream);
            RenderingProfile.Encoder.WriteSaveRequest(job);
            // Rewinds so the loader reads the encoded bytes from the start.
            stream.Position = 0;
            // The old dictionary entries are cleared and the image is reinitialised, so the same
            // PdfImage object is refilled with the new encoding.
            image.GetDictionary().Clear();
            image.Initialize();
            ImageEncoder3.Load(image, stream, ImageLoadOptions.Default, RenderingProfile.Encoder, arrayPool);
        }
    }

    private static void ApplyTransparency(byte[] bytes, byte[, ] opacityBytes, int width, int height, int bitsPerComponent, bool isMask, byte[] mask)
    {
        // The opacity grid is resampled when its size differs from the target, so a mask with
        // other dimensions than the traced image still lines up.
        TrimTo(ref opacityBytes, width, height);

        if (bitsPerComponent % 8 == 0)
        {
            // The PdfImage overload passes bits per pixel, so 8-bit RGB gives 3 bytes per pixel;
            // rows have no padding at whole-byte depths, which makes (y * width + x) a valid
            // index.
            int bytesPerComponent = bitsPerComponent / 8;
            if (isMask)
            {
                // Apply mask.
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        var transparencyByte = opacityBytes[y, x];
                        if (transparencyByte != 255)
                        {
                            var basePosition = (y * width + x) * bytesPerComponent;
                            for (int part = 0; part < bytesPerComponent; part++)
                            {
                                // Samples are scaled by opacity: 200 at opacity 128 becomes 200 *
                                // 128 / 255 = 100 in integer math.
                                bytes[basePosition + part] = (byte)(bytes[basePosition + part] * transparencyByte / 255);
                            }
                        }
                    }
                }
            }
            else
            {
                if (mask == null)
                {
                    // Without a matte, covered pixels become zero bytes.
                    mask = Enumerable.Repeat<byte>(0, bytesPerComponent).ToArray();
                }
                // Apply mask.
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Only fully covered pixels are replaced; partial opacity leaves the
                        // sample untouched.
                        if (opacityBytes[y, x] == 0)
                        {
                            var basePosition = (y * width + x) * bytesPerComponent;
                            for (int part = 0; part < bytesPerComponent; part++)
                            {
                                bytes[basePosition + part] = mask[part];
                            }
                        }
                    }
                }
            }
        }
        else // small byte correcting.
        {
            // Sub-byte depths pack several pixels per byte, with the leftmost pixel in the high
            // bits: at 2 bits the multiplier is 4, and x = 5 sits in byte 1 at bit offset 2.
            int bytesPerRow = PixelFormatExtensions.ComputeStride(bitsPerComponent, width);
            int multiplier = 8 / bitsPerComponent;
            byte pixelReset = bitsPerComponent switch
            {
                1 => 0b10000000,
                2 => 0b11000000,
                4 => 0b11110000,
                _ => throw new NotSupportedException(),
            };
            // Opacity is divided by this and rounded to get the level: at 1 bit, opacity below 128
            // gives 0 and 128 or more gives 1.
            double multer = bitsPerComponent switch { // multiply by this, to get max (1, 2 or 4) bit value
                1 => 256,
                2 => 64,
                4 => 16,
                _ => throw new NotSupportedException()
            };
            if (isMask)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        if (opacityBytes[y, x] != 255)
                        {
                            var basePosition = (y * bytesPerRow) + x / multiplier;
                            var position = (x % multiplier) * bitsPerComponent;
                            var newPixelValue = (int)((opacityBytes[y, x] / multer) + 0.5) << (8 - bitsPerComponent - position);
                            var resetPixelByte = (byte)(~(pixelReset >> position));
                            resetPixelByte = (byte)(resetPixelByte | newPixelValue);
                            // The pixel's bits are ANDed with the level, so a 1-bit pixel is
                            // cleared at level 0 and kept at level 1; other pixels in the byte
                            // keep their bits because resetPixelByte has them set.
                            bytes[basePosition] = (byte)(bytes[basePosition] & resetPixelByte);
                        }
                    }
                }
            }
            else
            {
                // The matte's low bits are repeated across a byte so that any pixel slot can pick
                // them out.
                var decodedMatteColor = GetPixelWithV(mask, bitsPerComponent);
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        if (opacityBytes[y, x] == 0)
                        {
                            var basePosition = y * bytesPerRow + x / multiplier;
                            var position = (x % multiplier) * bitsPerComponent;
                            var setPixel = pixelReset >> position; // New masked pixel
                            var resetPixel = (byte)~setPixel; // Reset the old pixel (always 1).
                            var masked = (byte)(setPixel & decodedMatteColor); // Apply decoded matte color (0 or 1) for mask bit as pixel value (same procedure as above).
                            // At 2 bits with matte 0b10 and x % 4 = 1, setPixel is 0x30 and the
                            // matte byte 0b10101010 gives masked 0x20, so only those two bits of
                            // the byte change.
                            bytes[basePosition] = (byte)((bytes[basePosition] & resetPixel) | masked);
                        }
                    }
                }
            }
        }


        // Reads only the low bits of the first matte byte: a 4-bit value 0xA becomes 0xAA, and any
        // nonzero 1-bit value becomes 255.
        static byte GetPixelWithV(byte[] pixelsWithFilledPartialBits, int bitsPerComponent)
        {
            if (pixelsWithFilledPartialBits == null)
                return 0; // Null value will act as 0 in mask.

            int pixel = pixelsWithFilledPartialBits[0];

            switch (bitsPerComponent)
            {
                case 1:
                    pixel = pixel & 0b00000001;
                    return (byte)(pixel == 0 ? 0 : 255);
                case 2:
                    pixel = pixel & 0b00000011;
                    return (byte)((pixel << 6) | (pixel << 4) | (pixel << 2) | (pixel));
                case 4:
                    pixel = pixel & 0b00001111;
                    return (byte)((pixel << 4) | (pixel));
                default:
                    throw new NotSupportedException();
            }
        }

        // Resizes the grid through ref with single-channel bilinear resampling; a grid that
        // already matches is left as is.
        static void TrimTo(ref byte[,] array2D, int width, int height)
        {
            // Trim dimensions if necessary.
            if (array2D.GetLength(0) == height && array2D.GetLength(1) == width)
                return;

            // ArrayPool-based resizable array2D.
            ArrayPool<byte> arrayPool = ArrayPool<byte>.Shared;
            int arrayWidth = array2D.GetLength(1);
            int arrayHeight = array2D.GetLength(0);

            // Using a backing array.
            var trimmedResizeOriginal = arrayPool.Rent(arrayWidth * arrayHeight);
            int index = 0;
            for (int y = 0; y < arrayHeight; y++)
            {
                for (int x = 0; x < arrayWidth; x++)
                {
                    trimmedResizeOriginal[index++] = array2D[y, x];
                }
            }

            // AdjustSizeBilinear code.
            var trimmed = arrayPool.Rent(width * height);
            // Only the first width * height entries of the larger rented arrays are used.
            PixelConverter3.AdjustSizeBilinear(1, trimmedResizeOriginal, 0, arrayWidth, arrayHeight, trimmed, 0, width, height);
            arrayPool.Return(trimmedResizeOriginal);

            // New array2D from backing array.
            array2D = new byte[height, width];
            index = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    array2D[y, x] = trimmed[index++];
                }
            }
            arrayPool.Return(trimmed);
        }
    }

    private static void ApplyTransparency(PdfImage image, byte[,] opacityBytes, bool isMask, byte[] mask)
    {
        byte[] originalBytes = null;
        try
        {
            // Bits per component times colorant count gives bits per pixel, so 8-bit RGB gives 24.
            int bitsPerComponent = image.GetDictionary().GetStream().Filters.GetLast(out _)?.FilterType == PdfFilterType.JPXDecode ? 8 : image.BitsPerComponent.Value;
            bitsPerComponent *= image.ColorSpace?.ColorantCount ?? 1;
            var width = image.Width;
            var height = image.Height;
            var originalLength = PixelFormatExtensions.ComputeStride(bitsPerComponent, width) * height;
            originalBytes = ArrayPool<byte>.Shared.Rent(originalLength);

            using (var stream = image.GetDictionary().Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            {
                StreamExtensions2.ReadBlock(stream, originalBytes, 0, originalLength);
            }

            // If this throws NotSupportedException for a depth it can't handle, the write below
            // never runs and the stream keeps its original data.
            ApplyTransparency(originalBytes, opacityBytes, width, height, bitsPerComponent, isMask, mask);

            using (var stream = image.GetDictionary().Stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            {
                stream.Write(originalBytes, 0, originalLength);
            }
        }
        catch (NotSupportedException)
        {
            // Unsupported bpc for masking operation, just skip and save original mask.
        }
        finally
        {
            // Null when the failure came before the buffer was rented.
            if (originalBytes != null)
                ArrayPool<byte>.Shared.Return(originalBytes);
        }
    }

    /// <summary>
    /// Masks each image that GetOverlappingImagesSoft pairs with its matched quads.
    /// </summary>
    public static void ApplyQuadMasks(PdfPage page, IList<PdfQuad> polygons)
    {
        foreach (var pair in GetOverlappingImagesSoft(page, polygons)) {
            MaskOverlappingImages(pair.Key, pair.Value);
        }
    }

	#endregion
}
