/*
 * Renders a document page into a recorded canvas and saves the result to a stream. Write calls
 * CreateImageContext for page 0. That method sets the recorder passed as state to a fixed scale of
 * 1000 and to the DPI from the image options. It then builds a canvas whose first records map the
 * scaled page extent onto the pixel bounds, and finally lets the document draw the page into it.
 * GetElementBounds turns a page's clip path into margins measured from each page edge.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal sealed class SheetImageWriter : FontWriterBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly MetafileRecorder writerOptions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IImageOptions imageOptions;

    public SheetImageWriter(IImageOptions options, MetafileRecorder recorder)
    {
        writerOptions = recorder;
        imageOptions = options ?? throw new ArgumentNullException(StringTable.GetLabel(-535621235));
    }

    public void Write(DocumentContext document, string fileName, Stream stream)
    {
        CreateImageContext(document, 0, imageOptions, writerOptions).Save(stream);
    }

    protected static ClipRegion GetElementBounds(DocumentContext document, int pageIndex, object state)
    {
        ClipPath clip = document.GetClipPath(pageIndex, state);

        // An empty clip path yields the default ClipRegion, and the page size is not read.
        if (clip.IsEmpty())
            return default(ClipRegion);

        ImageSize pageSize = document.GetPageSize(pageIndex);

        // Left and top are the clip's x and y; right and bottom are the page size minus the clip's
        // far edges. For example, a page 100 wide with a clip at x 10 and width 60 gives a right
        // margin of 30.
        return new ClipRegion(
            (float)clip.GetX(),
            (float)clip.GetY(),
            (float)(pageSize.GetWidth() - (clip.GetX() + clip.GetWidth())),
            (float)(pageSize.GetHeight() - (clip.GetY() + clip.GetHeight())));
    }

    protected static CanvasContext CreateImageContext(DocumentContext document, int pageIndex, IImageOptions options, object state)
    {
        ImageSize pageSize = document.GetPageSize(pageIndex);
        var resolution = new Vector2((float)PageMetrics.GetDpiX(options), (float)PageMetrics.GetDpiY(options));

        // state must be a MetafileRecorder, because the cast throws for any other type.
        var recorder = (MetafileRecorder)state;
        var scale = new Vector2(1000f, 1000f);
        recorder.SetScale(scale);
        recorder.SetResolution(resolution);
        // The window extent is the page size times 1000, rounded up, so a page 8.5 units wide
        // becomes 8500. The viewport extent below is the pixel bounds, and the anisotropic map
        // mode scales one onto the other.
        recorder.SetCurrentBrush(IntSize.Create((int)Math.Ceiling(pageSize.GetWidth() * scale.X), (int)Math.Ceiling(pageSize.GetHeight() * scale.Y)));

        GeometryHelper3 geometry = GeometryHelper3.Create(pageSize, resolution);
        RectL bounds = geometry.GetPixelBounds();

        CanvasContext context = CanvasContext.Create(geometry, null, null);
        context.GetRecords().Add(MapModeRecord.Create(MapMode.MM_ANISOTROPIC));
        context.GetRecords().Add(WindowOriginRecord.Create(PointL.Create(0, 0)));
        context.GetRecords().Add(WindowExtentRecord.Create(recorder.GetCurrentBrush()));
        context.GetRecords().Add(ViewportOriginRecord.Create(PointL.Create(0, 0)));
        context.GetRecords().Add(ViewportExtentRecord.Create(IntSize.Create(bounds.GetWidth(), bounds.GetHeight())));
        context.GetRecords().Add(PolyFillModeRecord.Create(FillMode2.WINDING));
        context.GetRecords().Add(FlagsRecord.Create(2147483662u));

        // The setup records are added before drawing, so they come first in the record list, ahead
        // of everything the page draws.
        document.DrawPage(pageIndex, context, state);

        return context;
    }
}
