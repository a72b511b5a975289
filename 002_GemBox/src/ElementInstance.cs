/// <summary>
/// Immutable record of an element id, 3D position, placement, scale and style, tagged through its
/// base with the Measurement tag type and a curve kind that defaults to Unknown. All fields are set
/// once in the constructor and read through getters. Equality compares the base part and then each
/// field, and the hash mixes the base tag type with the same five fields.
/// </summary>
internal sealed class ElementInstance : ElementBase, System.IEquatable<ElementInstance>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorObserver elementId;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector3 position;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ElementPlacement placement;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float scale;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ElementStyle style;

    public ElementInstance(ColorObserver elementId, System.Numerics.Vector3 position, ElementPlacement placement, float scale, ElementStyle style) : this(elementId, position, placement, scale, style, CurveKind.Unknown)
    {
    }

    public ElementInstance(ColorObserver elementId, System.Numerics.Vector3 position, ElementPlacement placement, float scale, ElementStyle style, CurveKind curveKind) : base(IccTagType.Measurement, curveKind)
    {
        this.elementId = elementId;
        this.position = position;
        this.placement = placement;
        this.scale = scale;
        this.style = style;
    }

    public ColorObserver GetElementId() => this.elementId;

    public System.Numerics.Vector3 GetPosition() => this.position;

    public ElementPlacement GetPlacement() => this.placement;

    public float GetScale() => this.scale;

    public ElementStyle GetStyle() => this.style;

    /// <summary>
    /// Routes comparisons typed as the base class to the typed overload; any other ElementBase
    /// subclass compares unequal.
    /// </summary>
    public override bool Equals(ElementBase other) => other is ElementInstance instance && this.Equals(instance);

    public bool Equals(ElementInstance other)
    {
        if (other is null)
            return false;
        if (object.ReferenceEquals(this, other))
            return true;

        // Base fields are compared first; scale uses float.Equals rather than ==, so two NaN
        // scales compare equal.
        return base.Equals((ElementBase)other)
            && this.GetElementId() == other.GetElementId()
            && this.GetPosition().Equals(other.GetPosition())
            && this.GetPlacement() == other.GetPlacement()
            && this.GetScale().Equals(other.GetScale())
            && this.GetStyle() == other.GetStyle();
    }

    public override bool Equals(object obj) => obj is ElementInstance instance && this.Equals(instance);

    /// <summary>
    /// Only the tag type is taken from the base part; the curve kind given to the constructor is
    /// not among the hashed values.
    /// </summary>
    public override int GetHashCode() => System.HashCode.Combine(this.GetTagType(), this.GetElementId(), this.GetPosition(), this.GetPlacement(), this.GetScale(), this.GetStyle());
}
