/// <summary>
/// Pairs an element with a layout, an optional paint, a transform and an optional opacity. The
/// one-argument constructor derives the layout from the element's rectangle. The two-argument form
/// adds no paint, no opacity and the identity transform. Equality looks only at element identity
/// and layout.
/// </summary>
internal sealed class TransformedSource : EquatableBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Element2 element;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LayoutOptions2 layout;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Matrix3x2 transform;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<PaintOption> paint;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<float> opacity;

    /// <summary>
    /// SizeExtensions.ToRect gives the element's rectangle, which is cast to LayoutOptions2 and
    /// used as the layout.
    /// </summary>
    public TransformedSource(Element2 element) : this(element, (LayoutOptions2)SizeExtensions.ToRect(element))
    {
    }

    internal TransformedSource(Element2 element, LayoutOptions2 layout) : this(element, layout, default(System.Nullable<PaintOption>), System.Numerics.Matrix3x2.Identity, default(System.Nullable<float>))
    {
    }

    internal TransformedSource(Element2 element, LayoutOptions2 layout, System.Nullable<PaintOption> paint, System.Numerics.Matrix3x2 transform, System.Nullable<float> opacity = default)
    {
        this.element = element;
        this.layout = layout;
        this.paint = paint;
        this.transform = transform;
        this.opacity = opacity;
    }

    public override bool Equals(EquatableBase other)
    {
        TransformedSource source;

        if ((source = other as TransformedSource) != null)
        {
            // Casting to object makes the element test a reference comparison even if Element2
            // overloads ==. Paint, transform and opacity are ignored, so two sources differing
            // only in transform compare equal.
            return (object)source.element == (object)element && source.layout == layout;
        }

        return false;
    }
}
