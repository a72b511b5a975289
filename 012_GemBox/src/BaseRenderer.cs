/*
 * Supplies default geometry for a raster source with a single component. Each width and height
 * accessor returns the stored BaseWidth or BaseHeight, padding and spacing accessors return 0, and
 * scale, step and unit size return 1. Subclasses implement the abstract index and transform
 * members and override whichever defaults differ for them.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

abstract class BaseRenderer : ChannelLayout, IRasterSource
{
    public abstract void Reset();
    public abstract bool IsIndexSupported(int index);
    public abstract int ComputeIndex(int value);
    public abstract ImageInfo Transform(ImageInfo info, int index);
    public abstract int ComputeOffset(int value);
    public abstract ImageInfo TransformInverse(ImageInfo info, int index);
    /// <summary>
    /// Stored size returned by every default width, height and depth accessor, whether it is asked
    /// for as primary, alternate or secondary.
    /// </summary>
    protected internal int BaseWidth;
    protected internal int BaseHeight;
    protected internal int BaseDepth;
    [SpecialName]
    public virtual int PrimaryWidth() => BaseWidth;
    [SpecialName]
    public virtual int PrimaryHeight() => BaseHeight;
    [SpecialName]
    public virtual int PrimaryWidthAlt() => BaseWidth;
    [SpecialName]
    public virtual int PrimaryHeightAlt() => BaseHeight;
    [SpecialName]
    public virtual int SecondaryWidth() => BaseWidth;
    [SpecialName]
    public virtual int SecondaryHeight() => BaseHeight;
    [SpecialName]
    public virtual int BaseDepthValue() => BaseDepth;
    [SpecialName]
    public virtual int ExtraLeading() => 0;
    [SpecialName]
    public virtual int ExtraTrailing() => 0;
    [SpecialName]
    public virtual int ExtraTop() => 0;
    [SpecialName]
    public virtual int ExtraBottom() => 0;
    [SpecialName]
    public virtual int ExtraSpacing() => 0;

    public virtual int GetUnitScale(int component) => 1;

    public virtual int GetUnitStep(int component) => 1;

    /// <summary>
    /// By default only component 0 exists, so any other component throws. The index argument is
    /// ignored and the base width is returned for every index.
    /// </summary>
    public virtual int ReadPrimary(int component, int index) {
        if (component != 0)
            throw new InvalidOperationException(StringResources.GetString(1104290907));
        return BaseWidth;
    }

    public virtual int ReadSecondary(int component, int index) {
        if (component != 0)
            throw new InvalidOperationException(StringResources.GetString(1104290907));
        return BaseHeight;
    }

    public virtual int PrimaryForIndex(int index) => BaseWidth;

    public virtual int SecondaryForIndex(int index) => BaseHeight;

    /// <summary>
    /// Accepts only the pair (0, 0); a nonzero value in either argument throws ArgumentException.
    /// </summary>
    public virtual void ValidateZeroPair(int first, int second) {
        if (first != 0 || second != 0)
            throw new ArgumentException();
    }

    public virtual void ThrowNotSupported() => throw new NotSupportedFault();

    /// <summary>
    /// When a point is given, it is zeroed in place and the same instance is returned, so nothing
    /// is allocated; a null argument yields a new (0, 0).
    /// </summary>
    public virtual IntPoint SetOrigin(IntPoint point) {
        if (point != null) {
            point.X = 0;
            point.Y = 0;
            return point;
        }
        return new IntPoint(0, 0);
    }

    public virtual int GetLeadingPadding(int component) => 0;

    public virtual int GetTrailingPadding(int component) => 0;

    /// <summary>
    /// Same reuse rule as SetOrigin, but the value written is (1, 1), matching the default unit
    /// scale and step.
    /// </summary>
    public virtual IntPoint SetUnitBounds(IntPoint point) {
        if (point != null) {
            point.X = 1;
            point.Y = 1;
            return point;
        }
        return new IntPoint(1, 1);
    }

    public virtual int GetUnitSize() => 1;
}
