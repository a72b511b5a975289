/*
 * Stores two Vector3 values and an ElementStyle as an element tagged IccTagType.ViewingConditions.
 * The values are fixed at construction and exposed through getters. Equality requires the same
 * runtime type, base equality and exact equality of all three stored values, and the hash mixes
 * the same values with GetKey().
 */
#nullable disable
internal sealed class ColorAppearance : ElementBase, System.IEquatable<ColorAppearance>
{
#nullable disable
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector3 rotation;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector3 translation;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ElementStyle profile;
#nullable restore

    /// <summary>
    /// Convenience overload that passes CurveKind.Unknown to the full constructor.
    /// </summary>
    public ColorAppearance(System.Numerics.Vector3 whitePoint, System.Numerics.Vector3 nativeWhitePoint, ElementStyle surround)
        : this(whitePoint, nativeWhitePoint, surround, CurveKind.Unknown)
    {
    }

    public ColorAppearance(System.Numerics.Vector3 whitePoint, System.Numerics.Vector3 nativeWhitePoint, ElementStyle surround, CurveKind unknown)
        : base(IccTagType.ViewingConditions, unknown)
    {
        rotation = whitePoint;
        translation = nativeWhitePoint;
        profile = surround;
    }

#nullable disable
    public System.Numerics.Vector3 GetRotation()
    {
        return rotation;
    }

    public System.Numerics.Vector3 GetTranslation()
    {
        return translation;
    }

    public ElementStyle GetProfile()
    {
        return profile;
    }

    public override bool Equals(ElementBase other)
    {
        // Any ElementBase that is not a ColorAppearance, including null, compares unequal.
        return other is ColorAppearance a && Equals(a);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    public bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ColorAppearance other)
    {
        return
            other is not null &&
            (ReferenceEquals(this, other) ||
            (base.Equals(other) &&
            GetRotation().Equals(other.GetRotation()) &&
            GetTranslation().Equals(other.GetTranslation()) &&
            GetProfile() == other.GetProfile()));
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    public override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object other)
    {
        return other is ColorAppearance a && Equals(a);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Bug", "S1244:Floating point numbers should not be tested for equality", Justification = "Compare for equality is needed.")]
    public override int GetHashCode()
    {
        // GetKey() stands in for the base part of equality, so objects that are equal under Equals
        // also need matching keys for the hash to agree.
        return System.HashCode.Combine(GetKey(), GetRotation(), GetTranslation(), GetProfile());
    }
#nullable restore
}
