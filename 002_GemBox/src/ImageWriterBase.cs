/*
 * Base class for page-image writers. It keeps the drawing options and offers two helpers: one
 * turns a page's margin object into a content rectangle, and one records a page's drawing into an
 * SKPicture that can be replayed.
 */
using System.Diagnostics;
using System.IO;
using SkiaSharp;

internal abstract class ImageWriterBase : PdfWriterBase2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly DrawingSurface options;

    public abstract void Write(IDocumentModel document, string path, Stream stream);

    protected ImageWriterBase(DrawingSurface options)
    {
        this.options = options;
    }

    protected static SKRect GetBounds(IDocumentModel document, int pageIndex, object state)
    {
        var margins = document.GetPageObject(pageIndex, state);
        // A NaN in any margin returns an empty rectangle rather than one with NaN edges.
        if (margins.HasNaN())
            return SKRect.Empty;

        var pageSize = document.GetPage(pageIndex);
        // The right and bottom edges are measured in from the page size. A 600×800 page with
        // margins of 50 gives (50, 50, 550, 750).
        return new SKRect(
            (float)margins.GetLeft(), (float)margins.GetTop(),
            (float)(pageSize.GetWidth() - margins.GetRight()),
            (float)(pageSize.GetHeight() - margins.GetBottom()));
    }

    protected static SKPicture RecordPicture(IDocumentModel document, int pageIndex, object state)
    {
        var pictureRecorder = new SKPictureRecorder();

        try
        {
            var size = (SKSize)document.GetPage(pageIndex);

            using (var canvas = pictureRecorder.BeginRecording(new SKRect(0, 0, size.Width, size.Height)))
                document.SetPageProperty(pageIndex, canvas, state);

            // The canvas is disposed before EndRecording is called. The finally block disposes the
            // recorder even when drawing throws, and the returned picture belongs to the caller.
            return pictureRecorder.EndRecording();
        }
        finally
        {
            pictureRecorder.Dispose();
        }
    }
}
