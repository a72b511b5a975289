/*
 * Writes a drawing to a stream by choosing a writer and a rendering context, then handing both to
 * DpiInfo.DrawingWriteWrappedText. The export format is checked first: SVG and image output have
 * their own paths, and only other formats fall through to a backend resolved from the formatting
 * source. Each path creates its context in a using block, so the context is disposed once the
 * write returns or throws.
 */
using External.Svg;
using System;
using System.IO;

internal static class DrawingExporter {
    public static void Export(this IObjectMap graphicsContent, Stream stream, ExportSettings2 document, FormattingSource formattingSource) {
        // Because format is checked before the formatting source, SVG and image requests never
        // reach the backend switch below.
        switch (document.GetFormat()) {
            case ExportFormat.Svg:
                ExportSvg(graphicsContent, stream, document);
                return;

            case ExportFormat.Image:
                ExportImage(graphicsContent, stream, document);
                return;
        }

        // The resolved backend drives the choice and the out value is discarded. WPF returns
        // without writing anything to the stream, and any unlisted backend throws
        // NotSupportedException.
        switch (BackendSelector.Resolve(formattingSource, out _)) {
            case FormattingSource.Skia:
                ExportSkia(graphicsContent, stream, document);
                return;

            case FormattingSource.Internal:
                ExportInternal(graphicsContent, stream, document);
                return;

            case FormattingSource.WPF:
                return;

            default:
                throw new NotSupportedException();
        }
    }

    private static void ExportSkia(IObjectMap graphicsContent, Stream stream, ExportSettings2 document) {
        // The second context argument is true when DpiInfo reports that the document's complete
        // metrics have not been calculated; the Internal and image paths pass the same value.
        using (var rendererContext = new RenderScope(
            new ImageCache(null, ImageEncoder2.Skia),
            DpiInfo.IsCompleteMetricsCalculated(document) == false,
            false)) {
            DrawingWriter3 writer;
            // SVG format gets the path writer and every other format the shape writer; both use
            // the same context.
            if (document.GetFormat() == ExportFormat.Svg) {
                writer = new SkiaPathWriter(document, rendererContext);
            } else {
                writer = new SkiaShapeWriter(document, rendererContext);
            }
            DpiInfo.DrawingWriteWrappedText(writer, graphicsContent, stream);
        }
    }

    private static void ExportInternal(IObjectMap graphicsContent, Stream stream, ExportSettings2 document) {
        using (var rendererContext = new InternalContext(new ImageCache(null, ImageEncoder2.Default), DpiInfo.IsCompleteMetricsCalculated(document) == false, false, false)) {
            DpiInfo.DrawingWriteWrappedText(new ImageWriter2(document, rendererContext), graphicsContent, stream);
        }
    }

    private static void ExportImage(IObjectMap target, Stream stream, ExportSettings2 document) {
        using (var context = new CanvasContext(new ImageCache(null, ImageEncoder2.Default), DpiInfo.IsCompleteMetricsCalculated(document) == false, false, false)) {
            DpiInfo.DrawingWriteWrappedText(new ImageExporter(document, context), target, stream);
        }
    }

    private static void ExportSvg(IObjectMap target, Stream stream, ExportSettings2 document) {
        // The SVG context receives only the image cache, without the metrics flag the other
        // contexts take.
        using (var context = new SvgDrawingRendererContext(new ImageCache(null, ImageEncoder2.Default))) {
            DpiInfo.DrawingWriteWrappedText(new SvgWriter(document, context), target, stream);
        }
    }
}
