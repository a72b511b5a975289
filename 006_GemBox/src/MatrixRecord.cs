/*
 * Record that carries an AffineTransform on top of the header, type, offset and length kept by
 * RecordBase3. ReadFrom parses the transform from a stream and builds the record. The visitor hook
 * hands the transform to a NodeVisitor2 as a Matrix3x2. Equality, hashing, cloning, printing and
 * deconstruction each add the transform to what the base already handles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class MatrixRecord : RecordBase3, IEquatable<MatrixRecord>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AffineTransform transform;

    public MatrixRecord(Header header, ushort type, uint offset, uint length, AffineTransform matrix) : base(header, type, offset, length)
    {
        transform = matrix;
    }

    protected MatrixRecord(MatrixRecord original) : base(original)
    {
        transform = original.transform;
    }

    [SpecialName]
    protected override Type GetEntityType()
    {
        return typeof(MatrixRecord);
    }

    public AffineTransform GetTransform()
    {
        return transform;
    }

    public static MatrixRecord ReadFrom(System.IO.Stream stream, Header header, ushort type, uint offset, uint length)
    {
        AffineTransform matrix = AffineTransform.bauv(stream);
        return new MatrixRecord(header, type, offset, length, matrix);
    }

    public override void __nff746b11ce04fafd0e72961b(NodeVisitor2 visitor)
    {
        visitor.csjs((System.Numerics.Matrix3x2) GetTransform());
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865249385));
        builder.Append(ResourceStrings.GetString(-1865244562));
        // The member printer always returns true, so a space always comes before the closing
        // brace.
        if (__n50beac722ec7c316f738c403(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool __n50beac722ec7c316f738c403(StringBuilder builder)
    {
        // The separator is added only when the base printed members of its own.
        if (base.__n50beac722ec7c316f738c403(builder))
        {
            builder.Append(ResourceStrings.GetString(-1865244128));
        }
        builder.Append(ResourceStrings.GetString(-1865247258));
        builder.Append(GetTransform().ToString());
        return true;
    }

    public static bool operator !=(MatrixRecord left, MatrixRecord right)
    {
        return !(left == right);
    }

    public static bool operator ==(MatrixRecord left, MatrixRecord right)
    {
        // Two references to the same object, including two nulls, are equal. Otherwise a null left
        // side is unequal, and a non-null left side decides through Equals.
        return (object) left == (object) right || (object) left != null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() * -1521134295 + EqualityComparer<AffineTransform>.Default.GetHashCode(transform);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as MatrixRecord);
    }

    public sealed override bool Equals(RecordBase3 other)
    {
        // Routes through Equals(object), whose cast turns a RecordBase3 of any other type into a
        // null MatrixRecord.
        return ((object) this).Equals(other);
    }

    public bool Equals(MatrixRecord other)
    {
        return (object) this == (object) other || base.Equals(other) && EqualityComparer<AffineTransform>.Default.Equals(transform, other.transform);
    }

    public override RecordBase3 Clone()
    {
        // Goes through the protected copy constructor, which passes the base part to RecordBase3
        // and copies the transform field.
        return new MatrixRecord(this);
    }

    public void Deconstruct(out Header header, out ushort type, out uint offset, out uint length, out AffineTransform matrix)
    {
        header = byut();
        type = byuu();
        offset = byuw();
        length = byuy();
        matrix = GetTransform();
    }
}
