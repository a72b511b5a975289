/*
 * A pattern color space that pairs an image source with a mask geometry. Instances are immutable:
 * scaling, transforming and bounding each build a new PatternPaint through WithSource, WithMask or
 * the constructor. It reports no components and no dashes, and IsClipped is false, while
 * HasClipping checks the source's crop and the mask's transparency. Equality and hashing cover
 * both the source and the mask.
 */
#nullable enable

using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class PatternPaint : ColorSpace2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ImageBase source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Geometry2 mask;

    public PatternPaint(ImageBase source, Geometry2 mask)
    {
        this.source = source;
        this.mask = mask;
    }

    public ImageBase GetSource() => source;

    public Geometry2 GetMask() => mask;

    [SpecialName]
    public override bool IsClipped()
    {
        return false;
    }

    [SpecialName]
    public override ColorSpaceKind2 GetKind()
    {
        return ColorSpaceKind2.Pattern;
    }

    [SpecialName]
    public override int GetComponentCount()
    {
        return 0;
    }

    [SpecialName]
    public override double[] GetDashes()
    {
        return System.Array.Empty<double>();
    }

    public override Brush4 ScaleBy(Brush4 brush, double factor)
    {
        // Scales only the source; the mask is reused as it is, and the brush receives the new
        // color space.
        return brush.WithColorSpace(WithSource(GetSource().Scale(factor)));
    }

    [SpecialName]
    public override bool HasClipping()
    {
        return GetSource().Crop.IsCropping() || GetMask().IsTransparent();
    }

    public override Brush4 ToBrush(AlphaState? alpha, double opacity)
    {
        return new Brush4(this);
    }

    internal override bool TryApplyBounds<TBoundsProvider>(ref TBoundsProvider provider, CoordinateMode2 mode, ref ColorSpace2 result)
    {
        // A bounded mask can be rebound only when it is a TransformedBrush with a non-zero stretch
        // mode whose transform, when mode is non-zero, is not the identity; otherwise false is
        // returned and result is left unchanged.
        if (GetMask().GetDescriptor() == BoundsMode.Bounded)
        {
            var transformed = GetMask() as TransformedBrush;
            if (transformed == null || transformed.GetStretchMode() == 0 || mode != 0 && transformed.Transform2.IsIdentity)
                return false;
        }

        provider.SetEmpty(GetMask().IsEmpty());

        var transform = provider.GetTransform();
        var newSource = GetSource();
        var currentMask = GetMask();
        var bounds = provider.GetBounds();
        // The source is passed by reference, so the call may replace it; mode is passed only when
        // the provider's transform is the identity, and zero is used otherwise.
        var newMask = TransformedBrush.CreateViewportBrush(ref newSource, currentMask, in bounds, transform.IsIdentity ? mode : 0, in transform);
        result = new PatternPaint(newSource, newMask);
        return true;
    }

    internal override ColorSpace2 WithTransform(in System.Numerics.Matrix3x2 transform)
    {
        return new PatternPaint(source, mask.Transform(transform));
    }

    internal PatternPaint WithSource(ImageBase newSource)
    {
        return new PatternPaint(newSource, mask);
    }

    internal PatternPaint WithMask(Geometry2 newMask)
    {
        return new PatternPaint(source, newMask);
    }

    /// <inheritdoc/>
    internal override void AddToHash(ref System.HashCode hash)
    {
        hash.Add(source.GetHashCode());
        mask.AddToHash(ref hash);
    }

    /// <inheritdoc/>
    public override bool Equals(ColorSpace2? other)
    {
        return EqualsPattern(other as PatternPaint);
    }

    public bool EqualsPattern(PatternPaint? other)
    {
        return other != null && source.Equals(other.source) && mask.Equals(other.mask);
    }

    public override string ToString(string? format, System.IFormatProvider? provider)
    {
        return string.Format(provider, "PdfShadingPattern({0}, {1})", source.ToString(format, provider), mask.Format(format, provider));
    }

    public static bool TryGetStacked(ColorSpace2 colorSpace, ref PatternPaint? pattern, ref StackedValue? stacked)
    {
        if (colorSpace.GetKind() == ColorSpaceKind2.Pattern)
        {
            // pattern is set for any pattern color space, even when false is returned because its
            // mask is not stacked.
            pattern = (PatternPaint)colorSpace;
            if (pattern.GetMask().GetDescriptor() == BoundsMode.Stacked)
            {
                stacked = (StackedValue)pattern.GetMask();
                return true;
            }
        }

        return false;
    }

    public PatternPaint WithStackedLayer(StackedValue layer, bool enabled, double factor)
    {
        // A NaN amount stays NaN; any other amount is scaled, e.g. 0.5 with a factor of 2 gives
        // 1.0. The given enabled flag replaces the layer's own flag.
        return WithMask(new StackedValue(enabled, layer.HasNaNAmount() ? double.NaN : layer.GetAmount() * factor));
    }
}
