/*
 * Represents a drawing element that carries a two-dimensional scale factor and applies it to a
 * render state's transform. ReadFrom builds one from two single-precision floats, x then y, with
 * the common kind, id, start and size passed in. Equality, hashing and Deconstruct combine the
 * base element's data with the scale, and Clone copies through the protected copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

internal sealed class ScaleElement : DrawingElement, IEquatable<ScaleElement>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Vector2 scale;

    public ScaleElement(ElementKind kind, ushort id, uint start, uint size, Vector2 scale)
        : base(kind, id, start, size)
    {
        this.scale = scale;
    }

    protected ScaleElement(ScaleElement other)
        : base(other)
    {
        scale = other.scale;
    }

    protected override Type GetElementType()
    {
        return typeof(ScaleElement);
    }

    public Vector2 GetScale()
    {
        return scale;
    }

    public static ScaleElement ReadFrom(System.IO.Stream stream, ElementKind kind, ushort id, uint start, uint size)
    {
        float x = StreamExtensions5.ReadSingle(stream);
        float y = StreamExtensions5.ReadSingle(stream);
        return new ScaleElement(kind, id, start, size, new Vector2(x, y));
    }

    public override void __nea8dcac322bcebc51ac1b747(RenderState4 state)
    {
        // For example, Matrix3x2.CreateScale of (2, 0.5) has M11 = 2 and M22 = 0.5, and
        // MultiplyTransform combines that matrix into the state's transform.
        state.MultiplyTransform(Matrix3x2.CreateScale(GetScale()));
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898431921));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        // AppendDetails here always returns true, so a space always comes before the closing
        // brace.
        if (AppendDetails(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool AppendDetails(StringBuilder builder)
    {
        // The separator is written only when the base class wrote details, so the scale label
        // never starts with a stray separator.
        if (base.AppendDetails(builder))
        {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898431963));
        builder.Append(GetScale().ToString());
        return true;
    }

    public static bool operator !=(ScaleElement left, ScaleElement right)
    {
        return !(left == right);
    }

    public static bool operator ==(ScaleElement left, ScaleElement right)
    {
        // The same reference, including two nulls, is equal, and a null left with a non-null right
        // is not; otherwise the typed Equals decides.
        if ((object)left != right)
        {
            if ((object)left != null)
            {
                return left.Equals(right);
            }
            return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() * -1521134295 + EqualityComparer<Vector2>.Default.GetHashCode(scale);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ScaleElement);
    }

    public sealed override bool Equals(DrawingElement other)
    {
        // Casting to object calls the Equals(object) override, which routes through the
        // ScaleElement overload, so any other DrawingElement type arrives there as null.
        return ((object)this).Equals(other);
    }

    public bool Equals(ScaleElement other)
    {
        if ((object)this == other || (base.Equals(other) && EqualityComparer<Vector2>.Default.Equals(scale, other.scale)))
        {
            return true;
        }
        return false;
    }

    public override ScaleElement Clone()
    {
        return new ScaleElement(this);
    }

    public void Deconstruct(out ElementKind kind, out ushort id, out uint start, out uint size, out Vector2 scale)
    {
        kind = aoed();
        id = aoee();
        start = aoeg();
        size = aoei();
        scale = GetScale();
    }
}
