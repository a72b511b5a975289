/*
 * Renders a VectorImage's records onto a RenderTarget through a RecordVisitor, and rasterizes a
 * vector image stream into an output stream. The first DrawImage pushes target state and
 * optionally clips to the bounds. It then draws a cached image source found by the item's DataKey,
 * or decodes the image and replays its records. Records go either into a cache target from
 * BeginImageCache or straight onto the converter under a transform that maps the image size onto
 * the bounds. TryRasterize loads the image, sizes the page by dpi/72, and exports a DrawingSource
 * whose callback is ConversionContext.DrawDocument. Any exception there is reported as false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal static class StreamImageRenderer
{
    public static void DrawImage(RenderTarget converter, ImageItem image, Bounds3 bounds, ContentSource source)
    {
        var clipBounds = bounds;
        var padding = image.Crop;
        // Crop counts as present when it differs from its default. A crop that the bounds cannot
        // apply ends the method before Push, so nothing is drawn and Push and Pop stay paired.
        var crop = padding != default;

        if (crop && !bounds.CanApply(padding))
        {
            return;
        }

        converter.Push();

        if (crop)
        {
            // The clip is the bounds themselves; the crop value only decides whether clipping
            // happens.
            converter.IntersectClip(clipBounds);
        }

        var key = image.DataKey;
        // When the DataKey lookup returns a source, decoding and record replay are skipped and
        // that source is drawn directly.
        var im = converter.GetImageSource(key);

        if (im == null)
        {
            var ms = StreamHelper.EnsureSeekable(image.OpenStream());
            var pos = ms.Position;

            var img = new VectorImage();
            img.Load(ms);

            // Restores the position saved before Load, so the stream is left where it was.
            ms.Position = pos;

            var actualSize = img.GetHeader().GetSize();

            // A zero or negative image size renders nothing; only the final Pop runs.
            if (actualSize.GetWidth() > 0 && actualSize.GetHeight() > 0)
            {
                var trn = converter.BeginImageCache(key, actualSize, out im);

                try
                {
                    // If cache is used, then image source doesn't need to be transformed.
                    var target = trn ?? converter;

                    if (trn == null)
                    {
                        var t = System.Numerics.Matrix3x2.Identity;
                        MatrixHelper.Translate(ref t, bounds.GetX(), bounds.GetY());
                        // The scale factors map the image size onto the bounds. For example, a 100
                        // by 50 image drawn into 200 by 100 bounds at (10, 20) gives factors 2 and
                        // 2, plus that translation.
                        MatrixHelper.Scale(ref t, bounds.GetWidth() / actualSize.GetWidth(), bounds.GetHeight() / actualSize.GetHeight());

                        // Bounds at the origin with the image's own size give the identity, and no
                        // transform is added.
                        if (!t.IsIdentity)
                        {
                            target.PrependTransform(t);
                        }
                    }

                    var vci = new RecordVisitor(target, img, source);
                    // The visitor is disposed even when a record throws, and trn is disposed
                    // afterwards in the outer finally.
                    try
                    {
                        foreach (var node in img.GetRecords())
                        {
                            node.Accept(vci);
                        }
                    }
                    finally
                    {
                        ((IDisposable)vci).Dispose();
                    }
                }
                finally
                {
                    (trn as IDisposable)?.Dispose();
                }
            }
        }

        // When no image source exists here, the direct replay above is the only output.
        if (im != null)
        {
            converter.DrawImage(im, bounds);
        }

        converter.Pop();
    }

    public static void DrawImage(RenderTarget converter, Stream image, ContentSource source)
    {
        // The image is read from position 0, and the caller's position is restored afterwards, so
        // the stream must be seekable.
        var pos = image.Position;
        image.Position = 0;
        var img = new VectorImage();
        img.Load(image);
        image.Position = pos;

        DrawImage(converter, img, source);
    }

    internal static void DrawImage(RenderTarget converter, VectorImage image, ContentSource source)
    {
        var vci = new RecordVisitor(converter, image, source);
        try
        {
            foreach (var node in image.GetRecords())
            {
                node.Accept(vci);
            }
        }
        finally
        {
            ((IDisposable)vci).Dispose();
        }
    }

    public static bool TryRasterize(Stream image, [NotNullWhen(true)] ref MemoryStream? destination, int imageFormat, int quality, float dpi)
    {
        // Wraps the Stream overload. The cast back succeeds only if the stream it produces is a
        // MemoryStream.
        Stream? stream = destination;

        if (TryRasterize(image, ref stream, imageFormat, quality, dpi))
        {
            destination = (MemoryStream)stream;
            return true;
        }

        return false;
    }

    public static bool TryRasterize(Stream image, [NotNullWhen(true)] ref Stream? destination, int imageFormat, int quality, float dpi)
    {
        try
        {
            var context = new ConversionContext();
            context.document = new VectorImage();
            context.document.Load(image);

            var actualSize = context.document.GetHeader().GetSize();
            // Converts from 72 units per inch to the requested dpi: 612 by 792 at 144 dpi gives
            // 1224 by 1584.
            var inchSize = new PageSize(actualSize.GetWidth() * dpi / 72D, actualSize.GetHeight() * dpi / 72D);

            var gh = new DrawingSource(inchSize, new Action<RenderTarget>(context.DrawDocument));

            // A null destination is replaced by a new stream; otherwise the caller's stream is
            // written into. It is rewound to 0 after export.
            destination = StreamHelper.CreateIfNull(destination);
            var ms = destination;

            var op = new RasterOptions();
            op.SetImageFormat(imageFormat);
            op.SetDpiX(dpi);
            op.SetDpiY(dpi);
            op.SetQuality(quality);
            op.SetWidth(inchSize.GetWidth());
            op.SetHeight(inchSize.GetHeight());

            RasterExporter.Export(gh, ms, op, default(FormattingMode));

            destination.Position = 0;
            return true;
        }
        catch
        {
            // Any exception from loading or exporting becomes false, even if destination was
            // already created or partly written.
            return false;
        }
    }

    public static bool TryRasterizeDefault(Stream image, [NotNullWhen(true)] ref MemoryStream? destination)
    {
        Stream? stream = destination;

        if (TryRasterizeDefault(image, ref stream))
        {
            destination = (MemoryStream)stream;
            return true;
        }

        return false;
    }

    public static bool TryRasterizeDefault(Stream image, [NotNullWhen(true)] ref Stream? destination)
    {
        // Uses format code 3, quality 6 and 72 dpi; at 72 dpi the page size equals the image's own
        // size, because 72/72 = 1.
        return TryRasterize(image, ref destination, 3, 6, 72);
    }

    /// <summary>
    /// Carries the loaded document into the Action given to DrawingSource. DrawDocument replays it
    /// with a null ContentSource.
    /// </summary>
    private sealed class ConversionContext
    {
        public VectorImage document;

        internal void DrawDocument(RenderTarget target)
        {
            StreamImageRenderer.DrawImage(target, document, null);
        }
    }
}
