/// <summary>
/// A glyph run whose bounds are computed on demand.
/// </summary>
internal struct DeferredGlyphRun : BoundsProvider
{
    /// <summary>
    /// The glyph run.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphRun4 glyphRun;

    /// <summary>
    /// The text transformation.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Matrix3x2 transform;

    /// <summary>
    /// The text measurer.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ITextMeasurer measurer;

    /// <summary>
    /// Tells whether the linear part of the transformation is applied to the bounds.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool applyTransform;

    /// <summary>
    /// The untransformed bounds.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PreciseRect baseBounds;

    /// <summary>
    /// The bounds.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PreciseRect bounds;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeferredGlyphRun"/> struct.
    /// </summary>
    public DeferredGlyphRun(in GlyphRun4 glyphRun, in System.Numerics.Matrix3x2 transform, ITextMeasurer measurer)
    {
        this.glyphRun = glyphRun;
        this.transform = transform;
        this.measurer = measurer;
        // applyTransform starts true, so bounds include the linear part until SetClipEnabled
        // changes it. Both rectangles start as PreciseRect.bgot, which ComputeBounds tests with
        // IsNegative() to decide whether to compute them.
        applyTransform = true;
        baseBounds = PreciseRect.bgot;
        bounds = PreciseRect.bgot;
    }

    private System.Numerics.Matrix3x2 GetLinearTransform()
    {
        System.Numerics.Matrix3x2 linear = transform;
        // Copy of transform with its translation cleared: a scale of 2 with translation (10, 5)
        // becomes a scale of 2 at (0, 0). The translation is applied separately, as the origin
        // when measuring the run.
        linear.Translation = default;
        return linear;
    }

    internal PreciseRect GetBaseBounds()
    {
        return baseBounds;
    }

    public void SetClipEnabled(bool enabled)
    {
        // The wanted state is applyTransform = !enabled || linear part is identity. Only a change
        // toggles the flag and clears bounds. baseBounds is kept, since it never includes the
        // linear part. For example, enabling with a rotation sets applyTransform to false.
        if (applyTransform != (!enabled || GetLinearTransform().IsIdentity))
        {
            applyTransform = !applyTransform;
            bounds = PreciseRect.bgot;
        }
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.SpecialName]
    public PreciseRect ComputeBounds()
    {
        // This is a struct, so the cache lives in this instance only. Calling on a copy computes
        // again and caches in that copy.
        if (bounds.IsNegative())
        {
            if (baseBounds.IsNegative())
            {
                // Falls back to DefaultRenderContext.aofm when no measurer was passed in.
                baseBounds = glyphRun.GetBounds(transform.Translation, measurer ?? DefaultRenderContext.aofm);
            }
            bounds = baseBounds;
            if (applyTransform)
            {
                var linear = GetLinearTransform();
                MatrixExtensions.ApplyToDoubleBounds(in linear, ref bounds);
            }
        }
        return bounds;
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.SpecialName]
    public System.Numerics.Matrix3x2 __n7afbece169e7a21a5eacb298()
    {
        // Returns the linear part exactly when the bounds were left without it, and identity
        // otherwise. The caller thus gets whatever still remains to be applied.
        if (!applyTransform)
        {
            return GetLinearTransform();
        }
        return System.Numerics.Matrix3x2.Identity;
    }
}
