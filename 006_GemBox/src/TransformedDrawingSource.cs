/*
 * Presents a page of a given size and transform as a cached resource whose drawing surfaces write
 * into a lazily created content writer. CreateSurface makes that writer on its first call and
 * reuses it afterwards, so all surfaces from one instance share the same cache, which Dispose
 * releases. Width and height come from the page size and the resolution is fixed at 72. The data
 * key, metadata and stream members throw NotSupportedException.
 */
using System;
using System.IO;
using System.Numerics;

sealed class TransformedDrawingSource : CachedResource, System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly SizeD pageSize;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Numerics.Matrix3x2 transform;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly DrawOptions drawOptions;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly IStringResolver stringResolver;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    ContentWriter cache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    int frameIndex;

    public TransformedDrawingSource(SizeD vectorGraphics, System.Numerics.Matrix3x2 ctm, DrawOptions drawingGraphics, IStringResolver resourceRepository)
    {
        pageSize = vectorGraphics;
        transform = ctm;
        drawOptions = drawingGraphics;
        stringResolver = resourceRepository;
    }

    TransformedDrawingSource(SizeD vectorGraphics, System.Numerics.Matrix3x2 ctm, DrawOptions drawingGraphics, IStringResolver resourceRepository, ContentWriter parent)
        : this(vectorGraphics, ctm, drawingGraphics, resourceRepository)
    {
        // The private constructor seeds the cache from a parent writer, so CreateSurface reuses
        // that writer instead of creating one.
        SetCache(parent);

        stringResolver = resourceRepository;
    }

    public ContentWriter GetCache()
    {
        return cache;
    }

    void SetCache(ContentWriter value)
    {
        cache = value;
    }

    public int GetFrameIndex()
    {
        return frameIndex;
    }

    public void SetFrameIndex(int value)
    {
        frameIndex = value;
    }

    public DrawingContextBase CreateSurface()
    {
        Bounds bounds = new Bounds(0, 0, pageSize.GetWidth(), pageSize.GetHeight());
        MatrixExtensions.Transform(in transform, ref bounds);

        if (GetCache() == null)
            SetCache(new DeferredWriter(stringResolver));

        return new SurfaceDrawable(GetCache(), drawOptions);
    }

    void System.IDisposable.Dispose()
    {
        // The null-conditional call means disposing before any surface was created does nothing.
        GetCache()?.Dispose();
    }

    object CachedResource.DataKey
    {
        get { throw new System.NotSupportedException(); }
    }

    FrameMetadata2 CachedResource.GetFrameMetadata()
    {
        throw new System.NotSupportedException();
    }

    System.IO.Stream CachedResource.OpenStream()
    {
        throw new System.NotSupportedException();
    }

    double CachedResource.GetWidth() { return pageSize.GetWidth() / 1; }
    double CachedResource.GetHeight() { return pageSize.GetHeight() / 1; }
    /// <summary>
    /// The resolution is constant, whatever the page size or transform.
    /// </summary>
    double CachedResource.GetResolution() { return 72; }
}
