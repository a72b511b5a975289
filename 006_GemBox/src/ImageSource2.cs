using System;
using System.Numerics;

/// <summary>
/// Provides functionality for editing an image's crop settings.
/// </summary>
internal abstract class ImageSource2 : IEquatable<ImageSource2>, IFormattable
{
    /// <summary>
    /// When implemented in a derived class, gets a unique key that defines this image.
    /// </summary>
    public abstract object DataKey { get; }

    /// <summary>
    /// Gets the size of the image.
    /// </summary>
    public abstract SizeD Size { get; }

    public abstract string ToString(string format, IFormatProvider provider);

    protected ImageSource2()
    {
    }

    /// <summary>
    /// Gets the crop settings.
    /// </summary>
    public virtual BoundingBox6 Crop
    {
        get { return default(BoundingBox6); }
    }

    /// <summary>
    /// Gets the value indicating whether the image can be drawn using editor functionality.
    /// </summary>
    public virtual bool IsDrawable
    {
        get { return false; }
    }

    /// <summary>
    /// Draws an image.
    /// </summary>
    public virtual void Draw(DrawingContextBase context)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns a new instance of an image editor with the specified crop settings.
    /// </summary>
    public virtual ImageSource2 WithCrop(BoundingBox6 crop)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns a new instance of an image editor with scale factor settings.
    /// </summary>
    public virtual ImageSource2 Scale(double scale)
    {
        return this;
    }

    /// <summary>
    /// Hash and equality use only DataKey, so two sources with equal keys but different crop or
    /// scale compare equal.
    /// </summary>
    public override int GetHashCode()
    {
        return DataKey.GetHashCode();
    }

    /// <summary>
    /// Sealed so all equality flows through the typed Equals, which derived classes may override.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        return this.Equals(obj as ImageSource2);
    }

    public virtual bool Equals(ImageSource2 other)
    {
        return other != null && this.DataKey.Equals(other.DataKey);
    }

    public sealed override string ToString()
    {
        return ToString(null, null);
    }

    /// <summary>
    /// Gets the bounds of the image scaled by the specified factor, if the factor is positive.
    /// </summary>
    public bool TryGetBounds(Vector2 factor, out Bounds result)
    {
        // Zero or negative factors give no bounds; the bounds always start at the origin.
        if (factor.X <= 0 || factor.Y <= 0)
        {
            result = default(Bounds);
            return false;
        }

        var size = this.Size;
        result = new Bounds(0d, 0d,
            size.anzz() * factor.X, size.aoab() * factor.Y);
        return true;
    }
}
