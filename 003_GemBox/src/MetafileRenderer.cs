/*
 * Draws metafile records parsed by WmfParser onto a DrawingContext2, or renders them into a
 * stream. Each path parses the records once and replays them in order through a writer bound to
 * the target context and options. DrawImageElement caches the result as an image source through
 * the context when it can, and otherwise draws the records straight into the current context.
 * TryRender builds a drawing whose callback replays the document, writes it out, and reports
 * failure as false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;

internal static class MetafileRenderer
{
    public static void DrawImageElement(DrawingContext2 context, Series image, ClipRegion bounds, RenderOptions2 options)
    {
        ClipRegion clipBounds = bounds;
        ClipPath crop = image.Crop;
        bool hasCrop = crop != default(ClipPath);
        // With a crop set, nothing is drawn unless bounds.zpu(crop) is true. The return comes
        // before Push, so no Pop is owed.
        if (!(!hasCrop || bounds.zpu(crop)))
        {
            return;
        }
        context.Push();
        if (hasCrop)
        {
            context.IntersectClip(clipBounds);
        }
        object dataKey = image.DataKey;
        ImageSource imageSource = context.GetImageSource(dataKey);
        if (imageSource == null)
        {
            Stream input = StreamExtensions5.MakeSeekable(image.__nccf6b25b4385b0fe88954e46());
            // The position is saved and restored around parsing, so the stream is left where it
            // was.
            long position = input.Position;
            WmfParser parser = new WmfParser();
            parser.ckpi(input);
            input.Position = position;
            ImageSize size = parser.ckpb().afhi();
            // An image with zero or negative width or height is not drawn: imageSource stays null,
            // so DrawImage is skipped too.
            if (size.anzn() > 0.0 && size.anzp() > 0.0)
            {
                DrawingContext2 imageContext = context.cixx(dataKey, size, out imageSource);
                try
                {
                    DrawingContext2 target;
                    // When cixx supplies no separate image context, records go into the main
                    // context. They are positioned by bounds.zon() and zop() and scaled by the
                    // bounds-to-image ratio: bounds 200 wide for an image 100 wide gives a factor
                    // of 2.
                    if (imageContext != null)
                    {
                        target = imageContext;
                    }
                    else
                    {
                        target = context;
                        Matrix3x2 transform = Matrix3x2.Identity;
                        MatrixOps.vgw(ref transform, bounds.zon(), bounds.zop());
                        MatrixOps.vgs(ref transform, bounds.zor() / size.anzn(), bounds.zot() / size.anzp());
                        if (!transform.IsIdentity)
                        {
                            target.PrependTransform(transform);
                        }
                    }
                    using (dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd writer = new dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd(target, parser, options))
                    {
                        foreach (IBinarySerializable record in parser.ckoz())
                        {
                            record.WriteTo(writer);
                        }
                    }
                }
                finally
                {
                    ((IDisposable)imageContext)?.Dispose();
                }
            }
        }
        if (imageSource != null)
        {
            context.DrawImage(imageSource, bounds);
        }
        // Balances the Push above on every path that got past the crop check.
        context.Pop();
    }

    public static void DrawStream(DrawingContext2 context, Stream stream, RenderOptions2 options)
    {
        // Parsing starts from the beginning of the stream, and the caller's position is put back
        // afterwards.
        long position = stream.Position;
        stream.Position = 0L;
        WmfParser parser = new WmfParser();
        parser.ckpi(stream);
        stream.Position = position;
        DrawDocument(context, parser, options);
    }

    internal static void DrawDocument(DrawingContext2 context, WmfParser document, RenderOptions2 options)
    {
        using (dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd writer = new dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd(context, document, options))
        {
            foreach (IBinarySerializable record in document.ckoz())
            {
                record.WriteTo(writer);
            }
        }
    }

    /// <summary>
    /// Routes through the Stream overload and casts the result back to MemoryStream.
    /// </summary>
    public static bool TryRender(Stream input, [NotNullWhen(true)] ref MemoryStream output, int width, int option, float dpi)
    {
        Stream result = output;
        if (!TryRender(input, ref result, width, option, dpi))
        {
            return false;
        }
        output = (MemoryStream)result;
        return true;
    }

    public static bool TryRender(Stream input, [NotNullWhen(true)] ref Stream output, int width, int option, float dpi)
    {
        try
        {
            RenderContext context = new RenderContext();
            context.document = new WmfParser();
            context.document.ckpi(input);
            ImageSize size = context.document.ckpb().afhi();
            // Sizes are scaled from 72 units per inch to dpi, so a 100 by 50 document at 144 dpi
            // becomes 200 by 100.
            ImageSize scaledSize = new ImageSize(size.anzn() * dpi / 72.0, size.anzp() * dpi / 72.0);
            kwe drawing = new kwe(scaledSize, context.DrawTo);
            output = StreamExtensions5.EmptyForWrite(output);
            Stream target = output;
            PositionState state = new PositionState();
            state.SetWidth(width);
            state.bvjd(dpi);
            state.bvje(dpi);
            state.bvjf(option);
            state.bvjb(scaledSize.anzn());
            state.bvjc(scaledSize.anzp());
            DrawingWriterExtensions.Write(drawing, target, state, RendererMode.Internal);
            // Rewinds the output so the caller reads it from the start. Any exception in the steps
            // above turns into false instead.
            output.Position = 0L;
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool TryRenderDefault(Stream input, [NotNullWhen(true)] ref MemoryStream output)
    {
        Stream result = output;
        if (!TryRenderDefault(input, ref result))
        {
            return false;
        }
        output = (MemoryStream)result;
        return true;
    }

    public static bool TryRenderDefault(Stream input, [NotNullWhen(true)] ref Stream output)
    {
        // At 72 dpi the size is used unscaled, since 72 / 72 = 1.
        return TryRender(input, ref output, 3, 6, 72f);
    }

    private sealed class RenderContext
    {
        public WmfParser document;

        /// <summary>
        /// Replays the stored document with no render options.
        /// </summary>
        internal void DrawTo(DrawingContext2 context)
        {
            DrawDocument(context, document, null);
        }
    }
}
