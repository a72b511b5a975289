/*
 * Represents a drawing command that carries one transform matrix. Load reads the matrix from the
 * command stream with BrushStyle2.yoj and stores it with the command's kind, id and start and end
 * offsets. When the element is applied to a render state, the matrix is converted to Matrix3x2 and
 * set as the transform. Equality, hashing, ToString and Deconstruct each extend the base element's
 * behaviour with the matrix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

internal sealed class MatrixTransformItem : DrawingElement, IEquatable<MatrixTransformItem>
{
    readonly BrushStyle2 matrix;

    public MatrixTransformItem(ElementKind kind, ushort commandId, uint commandOffset, uint commandEndOffset, BrushStyle2 matrix)
        : base(kind, commandId, commandOffset, commandEndOffset)
        => this.matrix = matrix;

    protected MatrixTransformItem(MatrixTransformItem other)
        : base(other) => this.matrix = other.matrix;

    protected override Type GetRuntimeType() => typeof(MatrixTransformItem);

    public BrushStyle2 Matrix() => matrix;

    public static MatrixTransformItem Load(
        Stream rawCommandStream,
        ElementKind kind,
        ushort commandId,
        uint commandOffset,
        uint commandEndOffset)
    {
        // Only the matrix comes from the stream; the kind, id and offsets are passed through from
        // the caller.
        var matrix = BrushStyle2.yoj(rawCommandStream);

        return new(
            kind,
            commandId,
            commandOffset,
            commandEndOffset,
            matrix);
    }

    public override void __nea8dcac322bcebc51ac1b747(RenderState4 state)
        => state.SetTransform((Matrix3x2)Matrix());

    public override string ToString()
    {
        var stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898431946));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        // AppendFields here always returns true, so a space always comes before the closing brace.
        if (AppendFields(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool AppendFields(StringBuilder stringBuilder)
    {
        // A separator is written only when the base wrote fields of its own, so the matrix text
        // never runs into them.
        if (base.AppendFields(stringBuilder))
            stringBuilder.Append(ResourceStrings.ResolveString(1898437567));
        stringBuilder.Append(ResourceStrings.ResolveString(1898433905));
        stringBuilder.Append(Matrix().ToString());
        return true;
    }

    public static bool operator !=(MatrixTransformItem one, MatrixTransformItem two) => !(one == two);

    /// <summary>
    /// ReferenceEquals covers the same instance and two nulls. A null left side with a non-null
    /// right side gives false without calling Equals.
    /// </summary>
    public static bool operator ==(MatrixTransformItem one, MatrixTransformItem two)
        => ReferenceEquals(one, two) || (one is not null && one.Equals(two));

    public override int GetHashCode() => (base.GetHashCode() * -1521134295) + EqualityComparer<BrushStyle2>.Default.GetHashCode(matrix);

    public override bool Equals(object obj) => Equals(obj as MatrixTransformItem);
    /// <summary>
    /// Sends base-typed comparisons through Equals(object), where anything that is not a
    /// MatrixTransformItem reaches the typed Equals as null.
    /// </summary>
    public sealed override bool Equals(DrawingElement other) => Equals((object)other);
    public bool Equals(MatrixTransformItem other)
        => ReferenceEquals(this, other) || (
            base.Equals(other)
            && EqualityComparer<BrushStyle2>.Default.Equals(matrix, other.matrix));

    public override MatrixTransformItem Clone()
        => new(this);

    public void Deconstruct(
        out ElementKind kind,
        out ushort commandId,
        out uint commandOffset,
        out uint commandEndOffset,
        out BrushStyle2 matrix)
    {
        // The outputs follow the public constructor's parameter order.
        kind = aoed();
        commandId = aoee();
        commandOffset = aoeg();
        commandEndOffset = aoei();
        matrix = Matrix();
    }
}
