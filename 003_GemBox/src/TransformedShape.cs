/*
 * A drawing object that carries an affine transform in addition to the base anchor, kind, offset
 * and length. Read parses the matrix from a stream, and ApplyTo hands it to a DrawingContext as a
 * Matrix3x2. Equality and hashing combine the base fields with the matrix, and CreateCopy goes
 * through the protected copy constructor. ToString writes two string-table labels, then the base
 * properties and the transform, then a closing brace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;

internal sealed class TransformedShape : DrawingObject, IEquatable<TransformedShape>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AffineMatrix transform;

    public TransformedShape(Anchor2 anchor, ushort kind, uint offset, uint length, AffineMatrix transform) : base(anchor, kind, offset, length)
    {
        this.transform = transform;
    }

    /// <summary>
    /// Used by CreateCopy to build a new instance with the same base fields and transform.
    /// </summary>
    protected TransformedShape(TransformedShape original) : base((DrawingObject)original)
    {
        transform = original.transform;
    }

    protected override Type GetRuntimeType()
    {
        return typeof(TransformedShape);
    }

    public AffineMatrix GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Only the matrix is read from the stream, starting at its current position; the other fields
    /// come from the caller.
    /// </summary>
    public static TransformedShape Read(Stream stream, Anchor2 anchor, ushort kind, uint offset, uint length)
    {
        AffineMatrix matrix = AffineMatrix.ReadFrom(stream);
        return new TransformedShape(anchor, kind, offset, length, matrix);
    }

    public override void ApplyTo(DrawingContext context)
    {
        context.ApplyTransform((Matrix3x2)GetTransform());
    }

    public override string ToString()
    {
        var builder = new StringBuilder(StringTable.GetLabel(-535614071));
        builder.Append(StringTable.GetLabel(-535621294));
        // AppendProperties here always returns true, so a space always precedes the closing brace.
        if (AppendProperties(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendProperties(StringBuilder builder)
    {
        // A separator is written only when the base class has appended properties of its own.
        if (base.AppendProperties(builder))
        {
            builder.Append(StringTable.GetLabel(-535621664));
        }

        builder.Append(StringTable.GetLabel(-535616038));
        builder.Append(GetTransform().ToString());
        return true;
    }

    public static bool operator !=(TransformedShape left, TransformedShape right)
    {
        return !(left == right);
    }

    public static bool operator ==(TransformedShape left, TransformedShape right)
    {
        // Two nulls are equal through ReferenceEquals; a null left operand with a non-null right
        // one gives false without calling Equals.
        return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
    }

    public override int GetHashCode()
    {
        // Mixes the base hash with the matrix hash, matching Equals, which compares both.
        return base.GetHashCode() * -1521134295 + EqualityComparer<AffineMatrix>.Default.GetHashCode(transform);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TransformedShape);
    }

    public sealed override bool Equals(DrawingObject other)
    {
        // Routes base-typed comparisons through Equals(object), so comparing as a DrawingObject
        // still checks the transform.
        return Equals((object)other);
    }

    public bool Equals(TransformedShape other)
    {
        // Requires both base equality and an equal transform, compared with the default comparer
        // for AffineMatrix.
        return ReferenceEquals(this, other) || base.Equals((DrawingObject)other) && EqualityComparer<AffineMatrix>.Default.Equals(transform, other.transform);
    }

    public override DrawingObject CreateCopy()
    {
        return new TransformedShape(this);
    }

    /// <summary>
    /// Enables deconstruction into all five fields: the four base values and the transform.
    /// </summary>
    public void Deconstruct(out Anchor2 anchor, out ushort kind, out uint offset, out uint length, out AffineMatrix transform)
    {
        anchor = GetAnchor();
        kind = GetKind();
        offset = GetOffset();
        length = GetLength();
        transform = GetTransform();
    }
}
