/// <summary>
/// A drawing surface that keeps two caches: drawings keyed by an arbitrary object, and encoded
/// images keyed by their descriptor. A default RenderCache is created the first time it is asked
/// for. Drawing contexts are produced only for PDF XML write contexts. Dispose releases any cached
/// drawing that is disposable and the default paint, and it empties both caches.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "Must manually dispose because we don't own the technically-owned objects.")]
internal sealed class IDocumentSource : DrawingSurfaceBase, System.IDisposable
{
#nullable disable
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private RenderCache defaultPaint;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<object, ImageSource3> drawings = new System.Collections.Generic.Dictionary<object, ImageSource3>();
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<ImageDescriptor, CachedImage> images = new System.Collections.Generic.Dictionary<ImageDescriptor, CachedImage>();
#nullable restore

    internal IDocumentSource(BitmapCache assetWriter) : base(assetWriter, true, false)
    {
    }

    internal RenderCache GetDefaultPaint()
    {
        // The RenderCache is created on the first call and the same instance is returned after
        // that.
        return defaultPaint ??= new RenderCache(GetOwnerContext(), false, false, false);
    }

#nullable disable
    [System.Runtime.CompilerServices.SpecialName]
    public override ImageFormat3[] GetSupportedFormats()
    {
        // Returns the shared static array itself (PNG, then JPEG), not a copy.
        return supportedFormats;
    }
#nullable restore

#nullable disable
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ImageFormat3[] supportedFormats = new ImageFormat3[] {
            ImageFormat3.Png,
            ImageFormat3.Jpeg,
        };

    internal ImageSource3 FindDrawing(object obj)
    {
        // A missing key returns null instead of throwing.
        return drawings.TryGetValue(obj, out ImageSource3 a) ? a : null;
    }

    internal void AddDrawing(object obj, ImageSource3 bitmap)
    {
        // Dictionary.Add throws if the key is already present, so callers should check FindDrawing
        // first.
        drawings.Add(obj, bitmap);
    }

    internal CachedImage GetImage(ImageDescriptor svgDoc)
    {
        if (!images.TryGetValue(svgDoc, out CachedImage a))
        {
            // On a cache miss the descriptor's resources are encoded into a temporary stream with
            // fresh encoder options.
            using var memoryStreamAux = new System.IO.MemoryStream();
            svgDoc.resources.sgp(memoryStreamAux, new EncoderOptions3());
            // The stream is rewound after writing so that CachedImage reads the encoded data from
            // the start.
            memoryStreamAux.Position = 0;
            a = new CachedImage(memoryStreamAux, null, null);
            images.Add(svgDoc, a);
        }

        return a;
    }

    protected override DrawingContext3 CreateDrawingContextCore(object drawingContext)
    {
        // Any other kind of context gives null, which means this surface does not draw into it.
        return drawingContext is PdfXmlWriteContext aa ? new SvgDrawingContext2(aa, this) : null;
    }

    public void Dispose()
    {
        // Only drawings that implement IDisposable are disposed; other drawings are just dropped
        // when the cache is cleared.
        foreach (object obj in drawings.Values)
        {
            (obj as System.IDisposable)?.Dispose();
        }

        drawings.Clear();
        images.Clear();
        defaultPaint?.Dispose();
    }
#nullable restore
}
