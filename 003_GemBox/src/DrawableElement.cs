/*
 * Serves as the abstract base for drawable items. Equality and hashing depend only on DataKey, so
 * two elements with equal keys compare equal whatever their size or crop. By default an element is
 * not drawable: drawing and cropping throw, and scaling returns the same instance.
 */
using System;
using System.Numerics;

internal abstract class DrawableElement : System.IEquatable<DrawableElement>, IFormattable
{
    public abstract object DataKey
    {
        get;
    }

    public abstract ImageSize Size
    {
        get;
    }

    public abstract string ToString(string? format, IFormatProvider? formatProvider);


    protected DrawableElement()
    {
    }

    public virtual ClipPath Crop => default;

    public virtual bool IsDrawable => false;

    public virtual void Draw(DrawingContext2 gfx)
    {
        throw new NotSupportedException();
    }

    public virtual DrawableElement WithCrop(ClipPath crop)
    {
        throw new NotSupportedException();
    }

    public virtual DrawableElement Scale(double scale)
    {
        return this;
    }

    public override int GetHashCode()
    {
        return DataKey.GetHashCode();
    }

    public sealed override bool Equals(object? obj)
    {
        return Equals(obj as DrawableElement);
    }

    public virtual bool Equals(DrawableElement? other)
    {
        return other != null && DataKey.Equals(other.DataKey);
    }

    public sealed override string ToString()
    {
        return ToString(null, null);
    }

    /// <summary>
    /// Fails for any non-positive scale component. Otherwise it returns an origin-anchored
    /// rectangle: a scale of (2, 0.5) doubles the first size component and halves the second.
    /// </summary>
    public bool TryGetScaledBounds(Vector2 renderScale, out ClipRegion pixelSize)
    {
        if (renderScale.X <= 0 || renderScale.Y <= 0)
        {
            pixelSize = default;
            return false;
        }

        var size = Size;

        pixelSize = new ClipRegion(0d, 0d, size.anzn() * renderScale.X, size.anzp() * renderScale.Y);
        return true;
    }
}
