/*
 * Immutable description of a tiled image fill: anchor, tile size, offset, spacing and a loop flag,
 * exposed through getters. Its fill mode is reported as Tiled. Hashing and equality cover all five
 * values, so brushes built from the same arguments match as keys.
 */
using System;
using System.Numerics;

internal sealed class TileBrush : KeyBase
{
    private readonly bool isLooped;

    private readonly PaintOption anchor;

    private readonly Vector2 size;

    private readonly Vector2 offset;

    private readonly Vector2 spacing;

    public TileBrush(PaintOption anchor, Vector2 size, Vector2 offset, Vector2 spacing, bool isLooped)
    {
        this.anchor = anchor;
        this.size = size;
        this.offset = offset;
        this.spacing = spacing;
        this.isLooped = isLooped;
    }

    public override ImageFillMode GetTileMode()
    {
        return ImageFillMode.Tiled;
    }

    public override bool IsLooped()
    {
        return isLooped;
    }

    public override bool IsEmpty()
    {
        // Empty when either tile dimension is zero or negative, e.g. size (10, 0).
        return GetSize().X <= 0f || GetSize().Y <= 0f;
    }

    public PaintOption GetAnchor()
    {
        return anchor;
    }

    public Vector2 GetSize()
    {
        return size;
    }

    public Vector2 GetOffset()
    {
        return offset;
    }

    public Vector2 GetSpacing()
    {
        return spacing;
    }

    /// <summary>
    /// Feeds in the same five values that IsEqualTo compares, which keeps hashing consistent with
    /// equality.
    /// </summary>
    internal override void HashInto(ref HashCode hashCode)
    {
        hashCode.Add((int)GetAnchor());
        hashCode.Add(GetSize().GetHashCode());
        hashCode.Add(GetOffset().GetHashCode());
        hashCode.Add(GetSpacing().GetHashCode());
        hashCode.Add(isLooped.GetHashCode());
    }

    public override bool Equals(KeyBase other)
    {
        // The as-cast turns any other KeyBase type into null, which IsEqualTo reports as unequal.
        return IsEqualTo(other as TileBrush);
    }

    public bool IsEqualTo(TileBrush other)
    {
        if (other != null)
        {
            // Vector2 equality compares components exactly, so nearly equal float sizes or offsets
            // count as different.
            if (isLooped == other.isLooped && GetAnchor() == other.GetAnchor() && GetSize() == other.GetSize() && GetOffset() == other.GetOffset())
            {
                return GetSpacing() == other.GetSpacing();
            }

            return false;
        }

        return false;
    }

    public override string ToString3(string format, IFormatProvider formatProvider)
    {
        // Arguments fill the resource format string in this order: anchor, size, offset, spacing,
        // loop flag.
        return string.Format(formatProvider, StringResources.GetString(1104276165), GetAnchor().ToString(), GetSize().ToString(format, formatProvider), GetOffset().ToString(format, formatProvider), GetSpacing().ToString(format, formatProvider), isLooped);
    }
}
