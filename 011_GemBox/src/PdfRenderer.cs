/*
 * Draws EMF metafile documents onto a RenderTarget and rasterizes them into streams.
 * DrawCroppedImage clips to the image bounds and reuses an image source the target already has for
 * the image's data key. When there is none, it parses the image stream as EMF and draws it either
 * into a layer from the target or straight onto the target with a fit-to-bounds transform. Both of
 * those paths reach DrawDocument, which applies the header transform around DrawPages, where each
 * record draws through one shared context. TryRasterize builds a page sized from the header and
 * passes it to bqa.aazk with pixel dimensions scaled by dpi.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;

/// <summary>
/// Draws metafile pictures onto render targets and rasterizes them.
/// </summary>
internal static class PdfRenderer {
    public static void DrawCroppedImage(RenderTarget target, ImageItem image, Bounds3 bounds, ContentSource source) {
        Bounds3 clipBounds = bounds;
        Padding crop = image.Crop;
        bool hasCrop = crop != default(Padding);
        // When a crop is set but bounds.calw(crop) is false, the method returns before Push.
        // Nothing is drawn and no Pop is owed.
        if (hasCrop && !bounds.calw(crop)) {
            return;
        }

        // Paired with the Pop at the end of the method. The clip applied below is the full bounds
        // rectangle.
        target.Push();
        if (hasCrop) {
            target.IntersectClip(clipBounds);
        }

        object dataKey = image.DataKey;
        // A non-null source returned for this key is drawn directly, and the metafile is not
        // parsed again.
        IContentBox imageSource = target.GetImageSource(dataKey);
        if (imageSource == null) {
            Stream stream = StreamHelper.rvd(image.OpenStream());
            // The caller's stream position is saved, and parsing starts from 0. Any parse error is
            // swallowed and leaves document null, and the finally block restores the position in
            // both cases.
            long position = stream.Position;
            stream.Position = 0L;
            EmfDocument document = null;
            try {
                document = EmfDocument.Read(stream);
            }
            catch {
            }
            finally {
                stream.Position = position;
            }

            if (document != null) {
                Bounds3 frame = document.GetHeader().bkho();
                Bounds3 size = new Bounds3(frame.cala());
                // Only a frame with positive width and height is drawn. Otherwise imageSource
                // stays null and nothing is drawn.
                if (size.caks() > 0d && size.caku() > 0d) {
                    RenderTarget layer = target.anpt(dataKey, size.cala(), out imageSource);
                    try {
                        RenderTarget drawTarget;
                        if (layer != null) {
                            drawTarget = layer;
                            // A layer from anpt draws in its own coordinates, so only an offset
                            // that moves the frame origin to zero is applied.
                            Matrix3x2 offset = Matrix3x2Factory.avnl(-size.calc(), -size.cald());
                            if (!offset.IsIdentity) {
                                drawTarget.PrependTransform(offset);
                            }
                        }
                        else {
                            drawTarget = target;
                            Matrix3x2 transform = Matrix3x2.Identity;
                            // Without a layer, the transform is built from the bounds position,
                            // the bounds-to-frame size ratio and the negated frame position. For
                            // example, a frame 100 wide drawn into bounds 200 wide gives a
                            // horizontal factor of 2.
                            MatrixHelper.bvjt(ref transform, bounds.cako(), bounds.cakq());
                            MatrixHelper.bvjp(ref transform, bounds.caks() / size.caks(), bounds.caku() / size.caku());
                            MatrixHelper.bvjt(ref transform, -size.calc(), -size.cald());
                            if (!transform.IsIdentity) {
                                drawTarget.PrependTransform(transform);
                            }
                        }
                        DrawDocument(drawTarget, document, source);
                    }
                    finally {
                        if (layer != null) {
                            ((IDisposable)layer).Dispose();
                        }
                    }
                }
            }
            else {
                imageSource = null;
            }
        }

        // Draws the source when one exists. On the direct path, the drawing done above is the
        // output.
        if (imageSource != null) {
            target.DrawImage(imageSource, bounds);
        }
        target.Pop();
    }

    public static void DrawStream(RenderTarget target, Stream stream, ContentSource source) {
        // Reads from position 0 and then restores the caller's position. Unlike DrawCroppedImage,
        // parse errors are not caught here.
        long position = stream.Position;
        stream.Position = 0L;
        EmfDocument document = EmfDocument.Read(stream);
        stream.Position = position;
        DrawDocument(target, document, source);
    }

    internal static void DrawDocument(RenderTarget target, EmfDocument document, ContentSource source) {
        Matrix3x2 transform = document.GetHeader().bkhr();
        bool hasTransform = !transform.IsIdentity;
        // Pushes and prepends the header transform only when it is not the identity, so the
        // target's state changes only when needed.
        if (hasTransform) {
            target.Push();
            target.PrependTransform(transform);
        }
        DrawPages(target, document, source);
        if (hasTransform) {
            target.Pop();
        }
    }

    internal static void DrawPages(RenderTarget target, EmfDocument document, ContentSource source) {
        // One context is shared by all records in order and is disposed after the last record.
        using (cqc context = new cqc(target, document, source)) {
            foreach (EmfRecord record in document.GetRecords()) {
                record.__n5280d3b05feb6cca5b6aeea8(context);
            }
        }
    }

    public static bool TryRasterize(Stream input, [NotNullWhen(true)] ref MemoryStream output, int format, int mode, float dpi) {
        Stream stream = output;
        // Delegates to the Stream overload and casts the resulting stream back to MemoryStream.
        if (!TryRasterize(input, ref stream, format, mode, dpi)) {
            return false;
        }
        output = (MemoryStream)stream;
        return true;
    }

    public static bool TryRasterize(Stream input, [NotNullWhen(true)] ref Stream output, int format, int mode, float dpi) {
        try {
            EmfDocument document = EmfDocument.Read(input);
            PageSize pageSize = document.GetHeader().bkho().cala();
            gho page = new gho(pageSize, drawTarget => DrawDocument(drawTarget, document, null));
            // Scale converts 72-per-inch page units to pixels. At 144 dpi, a page 100.4 wide gives
            // ceil(200.8), which is 201 pixels.
            float scale = dpi / 72f;
            // The stream that gets written may come from StreamHelper.rvf rather than being the
            // caller's original output.
            output = StreamHelper.rvf(output);
            Stream target = output;
            dqu options = new dqu();
            options.aolo(format);
            options.pkr(dpi);
            options.pks(dpi);
            options.pkt(mode);
            options.pkp((double)(int)Math.Ceiling(scale * pageSize.arej()));
            options.pkq((double)(int)Math.Ceiling(scale * pageSize.arel()));
            bqa.aazk(page, target, options, default(FormattingMode));
            // Rewinds the output so the caller can read the image from its start.
            output.Position = 0L;
            return true;
        }
        catch {
            // Any exception, including a parse failure, yields false.
            return false;
        }
    }

    public static bool TryRasterizeDefault(Stream input, [NotNullWhen(true)] ref MemoryStream output) {
        Stream stream = output;
        if (!TryRasterizeDefault(input, ref stream)) {
            return false;
        }
        output = (MemoryStream)stream;
        return true;
    }

    public static bool TryRasterizeDefault(Stream input, [NotNullWhen(true)] ref Stream output) {
        // Uses format 3, mode 6 and 72 dpi, so the scale is 1 and the pixel size equals the page
        // size rounded up.
        return TryRasterize(input, ref output, 3, 6, 72f);
    }
}
