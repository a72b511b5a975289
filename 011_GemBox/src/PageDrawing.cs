/*
 * Prepares an EMF canvas for one page and returns a drawing context over it. CreatePage maps the
 * page rectangle through the stored transform and creates the canvas on first use. It then writes
 * a header built from the transformed bounds and the cache's origin. A canvas passed to the
 * constructor is reused instead of a new one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal sealed class PageDrawing : IContentBox, IDisposable {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly PageSize pageSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Matrix3x2 transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DrawingContextCache contextCache;

    public PageDrawing(PageSize pageSize, Matrix3x2 normalizedTransform, DrawingContextCache contextCache) {
        this.pageSize     = pageSize;
        transform         = normalizedTransform;
        this.contextCache = contextCache;
    }
    public PageDrawing(PageSize pageSize, Matrix3x2 normalizedTransform, DrawingContextCache contextCache,
                       EmfDocument canvas) : this(pageSize, normalizedTransform, contextCache) {
        Canvas = canvas;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public EmfDocument Canvas { get; private set; }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public EmfRecord ExtraState { get; set; }

    public RenderTarget CreatePage() {
        var bounds = new Bounds3(0d, 0d, pageSize.arej(), pageSize.arel());
        // The rectangle runs from (0,0) to the page width and height until bvjr rewrites it in
        // place with the transform.
        MatrixHelper.bvjr(in transform, ref bounds);

        if (Canvas == null)
            Canvas = EmfDocument.Create(null, null, null);

        Canvas.SetHeader(EmfHeaderRecord.bkhm(bounds.cala(), contextCache.GetOrigin()));

        return new XpsDrawingContext(Canvas, contextCache);
    }

    /// <summary>
    /// Only drops the reference; the EmfDocument itself is not disposed here, and a later
    /// CreatePage builds a new one.
    /// </summary>
    void IDisposable.Dispose() {
        Canvas = null;
    }

    object IContentBox.DataKey => throw new NotSupportedException();
    ImageFormat3 IContentBox.GetBrush() => throw new NotSupportedException();
    Stream IContentBox.OpenStream() => throw new NotSupportedException();
    double IContentBox.GetWidth() => pageSize.arej();
    double IContentBox.GetHeight() => pageSize.arel();
    /// <summary>
    /// Falls back to 96 while no canvas exists.
    /// </summary>
    double IContentBox.GetDepth() => Canvas?.GetHeader().bkhq() ?? 96f;
}
