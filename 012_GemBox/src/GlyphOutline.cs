// 01. Mapped glyph data.
internal struct GlyphOutline : BoundsProvider
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphRun2 glyphRun;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Matrix3x2 transform;

    /// <summary>
    /// Null until the first bounds request builds it, then kept for GetPath.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private VectorPath path;

    /// <summary>
    /// The constructor sets this to Bounds.kex; the first bounds request replaces it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Bounds bounds;

    public GlyphOutline(in GlyphRun2 glyphRun, in System.Numerics.Matrix3x2 transform)
    {
        this.path = null;
        this.glyphRun = glyphRun;
        this.transform = transform;
        this.bounds = Bounds.kex;
    }

    // 03. The glyph path.
    internal VectorPath GetPath() => path;

    public void OnChanged(bool value)
    {
    }

    // 05. Bounds of the glyph outline.
    [System.Runtime.CompilerServices.SpecialName]
    public Bounds __n044dbd6a007ca3ed425dbef0()
    {
        // When kfm holds on the stored bounds, the path and bounds are built now; otherwise the
        // stored value is returned as it is.
        if (this.bounds.kfm())
        {
            if (this.path == null)
            {
                // The path comes from the glyph run under the stored transform and is built only
                // once.
                this.path = this.glyphRun.hlm(this.transform);
            }

            // When the chained flag is false, the path's cached bounds are used; when true, the
            // bounds are taken around a stroke by a pen whose width is 0.01 times ajit, so an ajit
            // of 1000 gives a width of 10.
            this.bounds = !this.glyphRun.aowf.afcf().ajir().agxq().__n39dff21708354dd7332b7fea() ?
                this.path.GetCachedBounds() :
                this.path.GetStrokeBounds(
                    new Pen2(dys.ajtb, 0.01 * this.glyphRun.aowf.afcf().ajit(), RoundMode.Flat, wx.Miter, 10d, default(DashStyle)),
                    true,
                    0.25);
        }

        return this.bounds;
    }

    /// <summary>
    /// Always the identity matrix, whatever the stored transform is.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Numerics.Matrix3x2 GetIdentityTransform() => System.Numerics.Matrix3x2.Identity;
}
