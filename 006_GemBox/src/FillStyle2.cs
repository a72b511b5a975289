/*
 * Holds a fill's color space (the pattern field), its color components, an alpha value and a set
 * of change flags. Each setter stores its value through SetField and records which flag group
 * (Color or Alpha) was touched. Equality and hashing cover all four fields, so two styles with
 * equal colors but different change flags are not equal. Default is built once in the static
 * constructor and serves as the reference for ResetAlpha.
 */
using System;
using System.Diagnostics;

internal sealed class FillStyle2 : CachedHashEquatable<FillStyle2> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FillStyle2 Default;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorSpace3 pattern;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorComponents colorSpace;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double alpha;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FillChanges changes;

    private FillStyle2() {
    }

    /// <summary>
    /// The fields are assigned directly rather than through SetField, so the hash cache is reset
    /// once after all of them are set.
    /// </summary>
    static FillStyle2() {
        FillStyle2 style = new FillStyle2();
        style.pattern = kc.ocr;
        style.colorSpace = kc.ocr.__n538b9a458bc9de7b79c7fa2e();
        style.alpha = 1d;
        style.changes = FillChanges.None;
        style.ResetHashCache(true);
        Default = style;
    }

    /// <summary>
    /// Rendering uses the pattern and components as a paint and passes alpha separately.
    /// </summary>
    internal ColorValue2 Render(ContentRenderer2 renderer) {
        return ToPaint().ToPaintColor(alpha, renderer, 0d);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override EffectTarget GetEquatableKey() {
        return EffectTarget.Fill;
    }

    public ColorSpace3 GetPattern() {
        return pattern;
    }

    public void SetPattern(ColorSpace3 value) {
        SetField(ref pattern, value);
        changes |= FillChanges.Color;
    }

    public ColorComponents GetColorSpace() {
        return colorSpace;
    }

    public void SetColorSpace(ColorComponents value) {
        SetField(ref colorSpace, value);
        changes |= FillChanges.Color;
    }

    public double GetAlpha() {
        return alpha;
    }

    public void SetAlpha(double value) {
        SetField(ref alpha, value);
        changes |= FillChanges.Alpha;
    }

    public ColorValue4 ToPaint() {
        return new ColorValue4(pattern, colorSpace);
    }

    /// <summary>
    /// The pattern and components are replaced together from the paint, and the change is flagged
    /// as Color.
    /// </summary>
    public void SetPaint(ColorValue4 value) {
        SetField(ref pattern, value.GetColorSpace());
        colorSpace = value.GetComponents();
        changes |= FillChanges.Color;
    }

    /// <summary>
    /// True when the components are named or equal the components that the pattern itself supplies,
    /// which is how Default's components are derived.
    /// </summary>
    public bool HasDefaultColor() {
        return colorSpace.IsNamed() || colorSpace.Equals(pattern.__n538b9a458bc9de7b79c7fa2e());
    }

    /// <summary>
    /// True if any requested flag is set. For example, with changes = Color, HasChange(Color |
    /// Alpha) is true while LacksChange(Color | Alpha) is false.
    /// </summary>
    public bool HasChange(FillChanges value) {
        return (changes & value) != 0;
    }

    public bool LacksChange(FillChanges value) {
        return (changes & value) == 0;
    }

    public void MarkChanged(FillChanges value) {
        SetField(ref changes, changes | value);
    }

    /// <summary>
    /// Restores Default's alpha of 1 and clears only the Alpha flag. A Color flag stays set.
    /// </summary>
    internal void ResetAlpha() {
        SetField(ref alpha, Default.alpha);
        changes &= ~FillChanges.Alpha;
    }

    /// <summary>
    /// The pattern is compared by reference, and alpha is compared with the same
    /// StopMarker.Sentinel comparer that HashCore uses for its hash.
    /// </summary>
    protected override bool EqualsCore(FillStyle2 other) {
        return changes == other.changes && ReferenceEquals(pattern, other.pattern) && StopMarker.Sentinel.Equals(alpha, other.alpha) && colorSpace.Equals(other.colorSpace);
    }

    protected override void HashCore(ref HashCombiner value) {
        value.Add(pattern.GetHashCode());
        colorSpace.AddToHash(ref value);
        value.Add(StopMarker.Sentinel.GetHashCode(alpha));
        value.Add((int)changes);
    }

    /// <summary>
    /// With null options nothing is copied or transformed. Otherwise the pattern and components are
    /// transformed as a pair.
    /// </summary>
    protected override void CopyFrom(CloneOptions2 options) {
        if (options != null) {
            ColorValue4.TransformInPlace(ref pattern, ref colorSpace, options);
        }
    }

    /// <summary>
    /// Flags are combined bitwise, so a style can carry Color and Alpha at once (value 3).
    /// </summary>
    internal enum FillChanges {
        None = 0,
        Color = 1,
        Alpha = 2,
    }
}
