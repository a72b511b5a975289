/*
 * Writes a document to a stream by choosing a page writer and a rendering context and handing them
 * to PageExtensions.aojg. A first index of 6 or 7 picks the SVG or compact writer directly;
 * otherwise FormatResolver.aktk picks the WPF, Skia or internal backend. Each path builds a
 * DrawingSurface with its own FontContext value and passes whether the dimensions are not an image
 * source.
 */
using System;
using System.IO;
internal static class StreamWriterExtensions
{
    public static void WriteToStream(
        this IDocument document,
        Stream stream,
        IDimensions dimensions,
        RenderBackend backend)
    {
        // These two formats are settled before the backend is looked at, so the backend argument
        // has no effect on them.
        switch (dimensions.GetFirstIndex())
        {
            case 6:
                WriteSvg(document, stream, dimensions);
                return;
            case 7:
                WriteCompact(document, stream, dimensions);
                return;
        }

        // aktk also reports whether the WPF path must run through MainThreadDispatcher. Any other
        // backend value throws NotSupportedException.
        switch (FormatResolver.aktk(backend, out bool requiresDispatcher))
        {
            case RenderBackend.WPF:
                if (requiresDispatcher)
                {
                    // The static lambda captures nothing; the document, stream and dimensions are
                    // passed to tjt as explicit arguments.
                    MainThreadDispatcher.tjt(static (doc, output, dims) =>
                        WriteWithWpf(doc, output, dims),
                        document, stream, dimensions);
                }
                else
                {
                    WriteWithWpf(document, stream, dimensions);
                }
                return;
            case RenderBackend.Skia:
                WriteWithSkia(document, stream, dimensions);
                return;
            case RenderBackend.Internal:
                WriteWithInternal(document, stream, dimensions);
                return;
            default:
                throw new NotSupportedException();
        }
    }

    private static void WriteWithWpf(IDocument document, Stream stream, IDimensions dimensions)
    {
        var options = new WpfOptions(
            new DrawingSurface(null, FontContext.bvwe),
            null,
            !PageExtensions.IsImageSource(dimensions),
            false,
            false,
            false);

        var writer = new WpfEncoder(dimensions, options);

        PageExtensions.aojg(writer, document, stream);
    }

    private static void WriteWithSkia(IDocument document, Stream stream, IDimensions dimensions)
    {
        // The context is disposed only after aojg returns, so it stays alive for the whole write.
        using var context = new SkiaRenderer(
            new DrawingSurface(null, FontContext.bvwg),
            !PageExtensions.IsImageSource(dimensions),
            false);

        // A first index of 6 selects SkiaEncoder; any other value selects SkiaStreamEncoder.
        IPackageWriter writer = dimensions.GetFirstIndex() == 6
            ? new SkiaEncoder(dimensions, context)
            : new SkiaStreamEncoder(dimensions, context);

        PageExtensions.aojg(writer, document, stream);
    }

    private static void WriteWithInternal(IDocument document, Stream stream, IDimensions dimensions)
    {
        using var context = new InternalContext(
            new DrawingSurface(null, FontContext.bvwf),
            !PageExtensions.IsImageSource(dimensions),
            false,
            false);

        var writer = new InternalEncoder(dimensions, context);

        PageExtensions.aojg(writer, document, stream);
    }

    private static void WriteCompact(IDocument document, Stream stream, IDimensions dimensions)
    {
        using var context = new CompactContext(
            new DrawingSurface(null, FontContext.bvwf),
            !PageExtensions.IsImageSource(dimensions),
            false,
            false);

        var writer = new CompactEncoder(dimensions, context);

        PageExtensions.aojg(writer, document, stream);
    }

    private static void WriteSvg(IDocument document, Stream stream, IDimensions dimensions)
    {
        using var context = new External.Svg.SvgDrawingRendererContext(new DrawingSurface(null, FontContext.bvwf));
        var writer = new External.Svg.SvgWriter(dimensions, context);
        PageExtensions.aojg(writer, document, stream);
    }
}
