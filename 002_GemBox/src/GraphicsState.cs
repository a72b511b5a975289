/*
 * Holds a mutable set of drawing attributes behind Get/Set pairs: offsets, scale and its unit,
 * caps, pattern, shadow, blend mode, line style, fill rule and twenty boolean flags. Most setters
 * call `EnsureEditable` from `StateBase` before writing, but some do not. `Equals` compares the
 * packed flags and most fields, leaving out rotation, skew and line opacity. `GetHashCode` hashes
 * those same fields only once `IsEditable` returns false. Pattern and shadow are created the first
 * time they are read, and two helpers choose the start or end offset for a segment index.
 */
using System;
using System.Diagnostics;

internal sealed class GraphicsState : StateBase, IEquatable<GraphicsState>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BorderStyle2 pattern;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextStyle startCap;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextStyle endCap;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ShadowEffect shadow;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextAlignment2 blendMode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CountRule scaleUnit;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FillRule fillRule;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Brush4 lineStyle;

    /// <summary>
    /// Starts true, as `strokeEnabled` does, so a new state already has bits 0 and 2 set in
    /// `GetFlags`.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool visible = true;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool fillEnabled;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool strokeEnabled = true;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool knockout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isolated;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool overprint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool stencil;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool antiAlias;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool alternating;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool autoClose;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool strokeAdjust;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool dashed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool reversed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hidden;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool locked;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double lineWidth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double startOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double endOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double scale = 1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double miterLimit;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double flatness;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double alphaValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double rotation;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double skew;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double lineOpacity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasCustomBounds;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool pinned;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool mirrored;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool clipped;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool suppressed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int tag = -1;

    public GraphicsState()
    {
    }

    public double GetLineWidth()
    {
        return lineWidth;
    }

    public void SetLineWidth(double value)
    {
        // This call precedes the write in every setter except those for rotation, skew, line
        // opacity, custom bounds, pinned, mirrored, clipped and suppressed.
        EnsureEditable();

        lineWidth = value;
    }

    public double GetStartOffset()
    {
        return startOffset;
    }

    public void SetStartOffset(double value)
    {
        EnsureEditable();

        startOffset = value;
    }

    public double GetEndOffset()
    {
        return endOffset;
    }

    public void SetEndOffset(double value)
    {
        EnsureEditable();

        endOffset = value;
    }

    public TextAlignment2 GetBlendMode()
    {
        return blendMode;
    }

    public void SetBlendMode(TextAlignment2 value)
    {
        EnsureEditable();

        blendMode = value;
    }

    public bool GetVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        EnsureEditable();

        visible = value;
    }

    public bool GetFillEnabled()
    {
        return fillEnabled;
    }

    public void SetFillEnabled(bool value)
    {
        EnsureEditable();

        fillEnabled = value;
    }

    public bool GetStrokeEnabled()
    {
        return strokeEnabled;
    }

    public void SetStrokeEnabled(bool value)
    {
        EnsureEditable();

        strokeEnabled = value;
    }

    public bool GetKnockout()
    {
        return knockout;
    }

    public void SetKnockout(bool value)
    {
        EnsureEditable();

        knockout = value;
    }

    public bool GetIsolated()
    {
        return isolated;
    }

    public void SetIsolated(bool value)
    {
        EnsureEditable();

        isolated = value;
    }

    public BorderStyle2 GetPattern()
    {
        // The default `BorderStyle2` is created here without an editability check. Afterwards
        // `HasPattern` returns true, and `Equals` compares this instance through `object.Equals`,
        // which gives false against another state whose pattern is still null.
        if (pattern == null)
            pattern = new BorderStyle2();

        return pattern;
    }

    public void SetPattern(BorderStyle2 value)
    {
        EnsureEditable();

        pattern = value;
    }

    public bool HasPattern()
    {
        // Becomes true once `GetPattern` has run or `SetPattern` was given a non-null value.
        return pattern != null;
    }

    public TextStyle GetStartCap()
    {
        return startCap;
    }

    public void SetStartCap(TextStyle value)
    {
        EnsureEditable();

        startCap = value;
    }

    public TextStyle GetEndCap()
    {
        return endCap;
    }

    public void SetEndCap(TextStyle value)
    {
        EnsureEditable();

        endCap = value;
    }

    public bool GetOverprint()
    {
        return overprint;
    }

    public void SetOverprint(bool value)
    {
        EnsureEditable();

        overprint = value;
    }

    public bool GetStencil()
    {
        return stencil;
    }

    public void SetStencil(bool value)
    {
        EnsureEditable();

        stencil = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        EnsureEditable();

        scale = value;
    }

    public CountRule GetScaleUnit()
    {
        return scaleUnit;
    }

    public void SetScaleUnit(CountRule value)
    {
        EnsureEditable();

        scaleUnit = value;
    }

    /// <summary>
    /// Multiplies the scale by (1 - value) and switches the unit to `Multiple`, unless the unit is
    /// `Font` or `Closest`, in which case nothing changes. Example: scale 2 with value 0.25 gives
    /// 1.5; a second call gives 1.125. A value of 1 gives 0, and a value above 1 gives a negative
    /// scale.
    /// </summary>
    public void ApplyReduction(double value)
    {
        CountRule placement = scaleUnit;

        if (placement != CountRule.Font && placement != CountRule.Closest)
        {
            // Goes through `SetScale` and `SetScaleUnit`, so the editability check applies to both
            // writes.
            SetScale(scale * (1 - value));

            SetScaleUnit(CountRule.Multiple);
        }
    }

    public FillRule GetFillRule()
    {
        return fillRule;
    }

    public void SetFillRule(FillRule value)
    {
        EnsureEditable();

        fillRule = value;
    }

    public bool GetAntiAlias()
    {
        return antiAlias;
    }

    public void SetAntiAlias(bool value)
    {
        EnsureEditable();

        antiAlias = value;
    }

    public bool GetAlternating()
    {
        return alternating;
    }

    public void SetAlternating(bool value)
    {
        EnsureEditable();

        alternating = value;
    }

    public bool GetStrokeAdjust()
    {
        return strokeAdjust;
    }

    public void SetStrokeAdjust(bool value)
    {
        EnsureEditable();

        strokeAdjust = value;
    }

    public Brush4 GetLineStyle()
    {
        return lineStyle;
    }

    public void SetLineStyle(Brush4 value)
    {
        EnsureEditable();

        lineStyle = value;
    }

    public bool HasLineStyle()
    {
        // The result depends only on `Brush4.IsEmpty` for the stored line style.
        return !(GetLineStyle().IsEmpty());
    }

    public double GetRotation()
    {
        return rotation;
    }

    public void SetRotation(double value)
    {
        rotation = value;
    }

    public double GetSkew()
    {
        return skew;
    }

    public void SetSkew(double value)
    {
        skew = value;
    }

    public double GetMiterLimit()
    {
        return miterLimit;
    }

    public void SetMiterLimit(double value)
    {
        EnsureEditable();

        miterLimit = value;
    }

    public bool GetDashed()
    {
        return dashed;
    }

    public void SetDashed(bool value)
    {
        EnsureEditable();

        dashed = value;
    }

    public double GetFlatness()
    {
        return flatness;
    }

    public void SetFlatness(double value)
    {
        EnsureEditable();

        flatness = value;
    }

    public bool GetReversed()
    {
        return reversed;
    }

    public void SetReversed(bool value)
    {
        EnsureEditable();

        reversed = value;
    }

    public double GetAlphaValue()
    {
        return alphaValue;
    }

    public void SetAlphaValue(double value)
    {
        EnsureEditable();

        alphaValue = value;
    }

    public ShadowEffect GetShadow()
    {
        // Created on first read, in the same way as the pattern, so reading the shadow changes
        // what `Equals` and the hash compare for it.
        if (shadow == null)
            shadow = new ShadowEffect();

        return shadow;
    }

    public void SetShadow(ShadowEffect value)
    {
        EnsureEditable();

        shadow = value;
    }

    internal double GetLineOpacity()
    {
        return lineOpacity;
    }

    internal void SetLineOpacity(double value)
    {
        lineOpacity = value;
    }

    internal bool HasShadow()
    {
        // A null shadow yields false through the `?? false` without allocating; otherwise the
        // shadow's own visibility decides.
        return shadow?.IsVisible() ?? false;
    }

    public bool GetAutoClose()
    {
        return autoClose;
    }

    public void SetAutoClose(bool value)
    {
        EnsureEditable();

        autoClose = value;
    }

    public bool GetHidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        EnsureEditable();

        hidden = value;
    }

    public bool GetLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        EnsureEditable();

        locked = value;
    }

    public bool GetHasCustomBounds()
    {
        return hasCustomBounds;
    }

    public void SetHasCustomBounds(bool value)
    {
        hasCustomBounds = value;
    }

    public bool GetPinned()
    {
        return pinned;
    }

    public void SetPinned(bool value)
    {
        pinned = value;
    }

    public bool GetMirrored()
    {
        return mirrored;
    }

    public void SetMirrored(bool value)
    {
        mirrored = value;
    }

    public bool GetClipped()
    {
        return clipped;
    }

    public void SetClipped(bool value)
    {
        clipped = value;
    }

    public int GetTag()
    {
        return tag;
    }

    public void SetTag(int value)
    {
        EnsureEditable();

        tag = value;
    }

    internal bool GetSuppressed()
    {
        return suppressed;
    }

    internal void SetSuppressed(bool value)
    {
        suppressed = value;
    }

    /// <summary>
    /// Packs the twenty boolean flags into bits 0 to 19. Equality and hashing compare this packed
    /// value, so a new boolean field has to get its own bit here.
    /// </summary>
    private int GetFlags()
    {
        BitSet2 result;
        result = new BitSet2();

        result.Set(0, visible);
        result.Set(1, fillEnabled);
        result.Set(2, strokeEnabled);
        result.Set(3, knockout);
        result.Set(4, isolated);
        result.Set(5, overprint);
        result.Set(6, stencil);
        result.Set(7, antiAlias);
        result.Set(8, alternating);
        result.Set(9, autoClose);
        result.Set(10, strokeAdjust);
        result.Set(11, dashed);
        result.Set(12, reversed);
        result.Set(13, GetHasCustomBounds());
        result.Set(14, GetPinned());
        result.Set(15, GetMirrored());
        result.Set(16, GetClipped());
        result.Set(17, GetSuppressed());
        result.Set(18, hidden);
        result.Set(19, locked);

        return (int)result;
    }

    /// <summary>
    /// With alternating off, this returns the end offset. With it on, a segment index whose
    /// remainder by 2 is not 1 gives the start offset: segment 2 gives start and segment 3 gives
    /// end. Segment -1 also gives start, because C# gives -1 % 2 == -1.
    /// </summary>
    internal double SelectOddSegmentValue(int segment)
    {
        return GetAlternating() ? (segment % 2 != 1 ? GetStartOffset() : GetEndOffset()) : GetEndOffset();
    }

    /// <summary>
    /// The mirror of the odd-segment helper. With alternating off, it returns the start offset.
    /// With it on, segment 2 gives end and segment 3 gives start. A negative odd index such as -1
    /// gives start here too, since -1 % 2 is -1, which is not 0.
    /// </summary>
    internal double SelectEvenSegmentValue(int segment)
    {
        return GetAlternating() ? (segment % 2 != 0 ? GetStartOffset() : GetEndOffset()) : GetStartOffset();
    }

    public override bool Equals(object obj)
    {
        // Null and objects of any other type give false through the pattern match.
        return obj is GraphicsState o && Equals(o);
    }

    public bool Equals(GraphicsState other)
    {
        // The packed flags are compared first, so any differing boolean ends the check. The
        // doubles use `==`, so a NaN in any compared double makes a state unequal even to itself.
        // Reference-typed members go through `object.Equals`, which treats two nulls as equal.
        return other != null && GetFlags() == other.GetFlags() &&
            object.Equals(pattern, other.pattern) && lineWidth == other.lineWidth && object.Equals(startCap, other.startCap) &&
            object.Equals(endCap, other.endCap) && object.Equals(shadow, other.shadow) && blendMode == other.blendMode && startOffset == other.startOffset &&
            scale == other.scale && scaleUnit == other.scaleUnit && fillRule == other.fillRule && endOffset == other.endOffset && lineStyle == other.lineStyle &&
            miterLimit == other.miterLimit && flatness == other.flatness && alphaValue == other.alphaValue && tag == other.tag;
    }

    public override int GetHashCode()
    {
        // While the state is editable, the hash comes from `StateBase`, so two equal editable
        // states can hash differently. Only a non-editable state hashes the compared fields.
        if (IsEditable())
            return base.GetHashCode();

        HashCodeBuilder hashCode;
        hashCode = default;

        // The fields added below are the same fields `Equals` compares, with the null-tolerant
        // helper used for the reference-typed ones.
        hashCode.Add(GetFlags());
        hashCode.Add(EqualityExtensions.GetSafeHashCode<BorderStyle2>(pattern));
        hashCode.Add(lineWidth.GetHashCode());
        hashCode.Add(EqualityExtensions.GetSafeHashCode<TextStyle>(startCap));
        hashCode.Add(EqualityExtensions.GetSafeHashCode<TextStyle>(endCap));
        hashCode.Add(EqualityExtensions.GetSafeHashCode<ShadowEffect>(shadow));
        hashCode.Add((int)blendMode);
        hashCode.Add(startOffset.GetHashCode());
        hashCode.Add(scale.GetHashCode());
        hashCode.Add((int)scaleUnit);
        hashCode.Add((int)fillRule);
        hashCode.Add(endOffset.GetHashCode());
        hashCode.Add(lineStyle.GetHashCode());
        hashCode.Add(miterLimit.GetHashCode());
        hashCode.Add(flatness.GetHashCode());
        hashCode.Add(alphaValue.GetHashCode());
        hashCode.Add(tag);

        return (int)hashCode;
    }
}
