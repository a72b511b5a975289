/*
 * Draws vector content parsed into a CommandSink, either into a drawing context or, through an
 * image converter, into an output stream. RenderImage parses an image's embedded data only when
 * the context has no image source for its data key yet. It then either draws into a context that
 * axns supplies or draws straight into the page, using a transform that fits the source page onto
 * the target bounds. Every path ends in RenderTransformed, which applies the document's own
 * transform, and RenderDocument, which walks the document's boxes with one GraphicsStateTracker.
 * The TryRender methods report any exception as false instead of throwing.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.IO;

internal static class DocumentRenderer
{
    public static void RenderImage(DrawingContext3 context, BitmapImageSource image, PreciseRect bounds, LayoutBudget budget)
    {
        // This copy is taken before the crop step, so the clip set below uses the rect as passed
        // in, while bounds itself goes through TryShrink.
        PreciseRect clipBounds = bounds;
        EdgeThickness crop = image.Crop;
        bool hasCrop = crop != default(EdgeThickness);
        // If TryShrink rejects the crop, nothing is drawn. Returning here, before Push, keeps the
        // Push/Pop pair balanced.
        if (hasCrop && !bounds.TryShrink(crop))
        {
            return;
        }

        context.Push();
        if (hasCrop)
        {
            context.IntersectClip(clipBounds);
        }

        object dataKey = image.DataKey;
        ImageSource3 imageSource = context.GetImageSource(dataKey);
        if (imageSource == null)
        {
            Stream stream = StreamExtensions3.MakeSeekable(image.__nd987eeb0bbc55f679523cde9());
            // The stream's position is saved and restored in finally, so the caller sees it
            // unchanged whether parsing succeeds or throws. Parsing itself always starts at offset
            // 0.
            long position = stream.Position;
            stream.Position = 0L;
            CommandSink document = null;
            try
            {
                document = CommandSink.aonq(stream);
            }
            catch
            {
            }
            finally
            {
                stream.Position = position;
            }

            // A parse failure leaves document null. In that case imageSource ends up null and
            // nothing is drawn between Push and Pop.
            if (document != null)
            {
                PreciseRect pageBounds = document.aonj().pxu();
                PreciseRect sourceRect = new PreciseRect(pageBounds.GetSize());
                // Pages of zero width or height are skipped, which also stops the scale below from
                // dividing by zero.
                if (sourceRect.GetWidth() > 0d && sourceRect.GetHeight() > 0d)
                {
                    // If axns returns a context, the content is drawn into it, and the imageSource
                    // it hands back is drawn at bounds further down. If it returns null, the
                    // content is drawn straight into context.
                    DrawingContext3 cacheContext = context.axns(dataKey, sourceRect.GetSize(), out imageSource);
                    try
                    {
                        DrawingContext3 target;
                        if (cacheContext != null)
                        {
                            target = cacheContext;
                            // Only the source page's origin needs moving to zero here; placing the
                            // result at bounds is left to DrawImage.
                            System.Numerics.Matrix3x2 translation = GeometryHelpers.CreateTranslation(-sourceRect.GetLeft(), -sourceRect.GetTop());
                            if (!translation.IsIdentity)
                            {
                                target.PrependTransform(translation);
                            }
                        }
                        else
                        {
                            target = context;
                            // Points are first shifted by the source origin, then scaled, then
                            // moved to bounds. For example, a 200 x 100 source at (0,0) drawn into
                            // bounds at (50,20) sized 100 x 50 is scaled by 0.5, so its corner
                            // (200,100) lands on (150,70).
                            System.Numerics.Matrix3x2 transform = System.Numerics.Matrix3x2.Identity;
                            MatrixExtensions.PrependTranslate(ref transform, bounds.GetX(), bounds.GetY());
                            MatrixExtensions.PrependScale(ref transform, bounds.GetWidth() / sourceRect.GetWidth(), bounds.GetHeight() / sourceRect.GetHeight());
                            MatrixExtensions.PrependTranslate(ref transform, 0d - sourceRect.GetLeft(), 0d - sourceRect.GetTop());
                            if (!transform.IsIdentity)
                            {
                                target.PrependTransform(transform);
                            }
                        }

                        RenderTransformed(target, document, budget);
                    }
                    finally
                    {
                        ((IDisposable)cacheContext)?.Dispose();
                    }
                }
            }
            else
            {
                imageSource = null;
            }
        }

        // This draw runs whenever an image source exists, whether it came from GetImageSource or
        // from axns.
        if (imageSource != null)
        {
            context.DrawImage(imageSource, bounds);
        }

        context.Pop();
    }

    /// <summary>
    /// Parses from the start of the stream and restores the caller's position before drawing.
    /// Unlike RenderImage, this method lets a parse failure propagate.
    /// </summary>
    public static void RenderStream(DrawingContext3 context, Stream stream, LayoutBudget budget)
    {
        long position = stream.Position;
        stream.Position = 0L;
        CommandSink document = CommandSink.aonq(stream);
        stream.Position = position;
        RenderTransformed(context, document, budget);
    }

    internal static void RenderTransformed(DrawingContext3 context, CommandSink document, LayoutBudget budget)
    {
        // The document's transform gets its own Push/Pop only when it is not identity, so an
        // identity transform costs no extra state push.
        System.Numerics.Matrix3x2 pxx = document.aonj().pxx();
        bool flag = !pxx.IsIdentity;
        if (flag)
        {
            context.Push();
            context.PrependTransform(pxx);
        }

        RenderDocument(context, document, budget);
        if (flag)
        {
            context.Pop();
        }
    }

    internal static void RenderDocument(DrawingContext3 context, CommandSink document, LayoutBudget budget)
    {
        // One tracker is shared by every box and is disposed after the last one.
        using (GraphicsStateTracker tracker = new GraphicsStateTracker(context, document, budget))
        {
            foreach (Box box in document.aonl())
            {
                box.__nea8dcac322bcebc51ac1b747(tracker);
            }
        }
    }

    /// <summary>
    /// Runs the Stream overload and casts its result back to MemoryStream.
    /// </summary>
    public static bool TryRenderToStream(Stream source, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ref MemoryStream? output, int firstPage,
        int setting, float resolution)
    {
        Stream b2 = output;
        if (!TryRenderToStream(source, ref b2, firstPage, setting, resolution))
        {
            return false;
        }

        output = (MemoryStream)b2;
        return true;
    }

    public static bool TryRenderToStream(Stream source, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ref Stream? output, int firstPage, int setting,
        float resolution)
    {
        try
        {
            // The RenderContext keeps the parsed document so that the job's callback can draw it
            // later, when Converter2.prw runs.
            RenderContext renderContext = new RenderContext();
            renderContext.Document = CommandSink.aonq(source);
            DoubleSize pageSize = renderContext.Document.aonj().pxu().GetSize();
            RenderJob job = new RenderJob(pageSize, renderContext.RenderInto);
            // Page units are taken as 72 per inch, so resolution / 72 is the pixel scale. A 612 x
            // 792 page at 150 dpi gives 1275 x 1650; each value is rounded up with Math.Ceiling
            // before it is passed to amzu and amzv.
            float num = resolution / 72f;
            output = StreamExtensions3.ClearForWrite(output);
            Stream target = output;
            ImageRenderOptions options = new ImageRenderOptions();
            options.SetFirstPage(firstPage);
            options.amzw(resolution);
            options.amzx(resolution);
            options.amzy(setting);
            options.amzu((double)(int)Math.Ceiling(num * pageSize.GetWidth()));
            options.amzv((double)(int)Math.Ceiling(num * pageSize.GetHeight()));
            Converter2.prw(job, target, options, RenderBackend.Internal);
            // The output is rewound so callers can read the result from its start.
            output.Position = 0L;
            return true;
        }
        catch
        {
            // Any exception during parsing or conversion becomes a false result.
            return false;
        }
    }

    public static bool TryRenderWithDefaults(Stream source, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ref MemoryStream? output)
    {
        Stream b2 = output;
        if (!TryRenderWithDefaults(source, ref b2))
        {
            return false;
        }

        output = (MemoryStream)b2;
        return true;
    }

    public static bool TryRenderWithDefaults(Stream source, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ref Stream? output)
    {
        // Renders with first page 3, setting 6 and 72 dpi; at 72 dpi the pixel scale is exactly 1.
        return TryRenderToStream(source, ref output, 3, 6, 72f);
    }

    private sealed class RenderContext
    {
        public CommandSink Document;
        public RenderContext()
        {
        }

        /// <summary>
        /// Passes a null budget, whereas RenderImage and RenderStream forward the caller's budget.
        /// </summary>
        internal void RenderInto(DrawingContext3 context)
        {
            DocumentRenderer.RenderTransformed(context, Document, null);
        }
    }
}
