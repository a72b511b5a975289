/*
 * Holds one matrix and applies it to a render state by multiplying it into the target's current
 * transform. Instances are built either by Load, which reads the matrix from a stream and passes
 * the four base values straight through, or by Clone, which goes through the protected copy
 * constructor. Equality and hashing combine the base element's result with the matrix. All the
 * Equals overloads end in Equals(AffineTransform), so a change to the compared fields belongs
 * there and in GetHashCode together.
 */
#pragma warning disable CA1065
internal sealed class AffineTransform : DrawingElement, System.IEquatable<AffineTransform>
{
#nullable disable
    /// <summary>
    /// Copy constructor used only by Clone; the base copies its own fields and only the matrix
    /// field is assigned here.
    /// </summary>
    protected AffineTransform(AffineTransform originSeg) : base(originSeg)
    {
        matrix = originSeg.matrix;
    }

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BrushStyle2 matrix;
#nullable restore

    public AffineTransform(ElementKind gsubTab, ushort lookupListIndex, uint lookupTableOffset, uint lookupTableLength, BrushStyle2 affineTransform) :
        base(gsubTab, lookupListIndex, lookupTableOffset, lookupTableLength)
    {
        matrix = affineTransform;
    }

#pragma warning disable CA2214 // Usage
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetTypeKey()
    {
        return typeof(AffineTransform);
    }
#pragma warning restore CA2214

#nullable disable
    public BrushStyle2 GetMatrix()
    {
        return matrix;
    }

    public static AffineTransform Load(System.IO.Stream affineTransformData, ElementKind gsubTable, ushort lookupListIndex, uint lookupTableOffset, uint lookupTableLength)
    {
        // The matrix is read from the stream's current position before the element is built, so
        // the caller must have positioned the stream on the matrix data.
        BrushStyle2 a = BrushStyle2.yoj(affineTransformData);
        return new AffineTransform(gsubTable, lookupListIndex, lookupTableOffset, lookupTableLength, a);
    }

    public override void __nea8dcac322bcebc51ac1b747(RenderState4 target)
    {
        // The stored matrix is converted explicitly to Matrix3x2 and combined with the existing
        // transform, so the effect stacks with transforms already applied to the target.
        target.MultiplyTransform((System.Numerics.Matrix3x2)GetMatrix());
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder("5:{");
        builder.Append(" 9:[");
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendFields(System.Text.StringBuilder builder)
    {
        // The separator is written only when the base reported that it appended something, which
        // keeps a leading comma out of the output.
        if (base.AppendFields(builder))
        {
            builder.Append(", ");
        }

        builder.Append("6:");
        builder.Append(GetMatrix().ToString());
        return true;
    }

    public static bool operator !=(AffineTransform a, AffineTransform b) => !(a == b);

    /// <summary>
    /// Two null references compare equal through ReferenceEquals; a null left operand with a
    /// non-null right operand gives false without calling Equals.
    /// </summary>
    public static bool operator ==(AffineTransform a, AffineTransform b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));

    public override int GetHashCode()
    {
        // The base hash is scaled by a fixed constant before the matrix hash is added, so swapping
        // the two parts gives a different result.
        return (base.GetHashCode() * -1521134295) + System.Collections.Generic.EqualityComparer<BrushStyle2>.Default.GetHashCode(matrix);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as AffineTransform);
    }

    public sealed override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] DrawingElement other)
    {
        // Routing through Equals(object) turns a DrawingElement of another type into null via the
        // 'as' cast before the typed comparison runs.
        return Equals((object)other);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    public bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] AffineTransform other)
    {
        return
            ReferenceEquals(this, other) ||
            (base.Equals(other) &&
            System.Collections.Generic.EqualityComparer<BrushStyle2>.Default.Equals(matrix, other.matrix));
    }

    public override AffineTransform Clone()
    {
        return new AffineTransform(this);
    }

    /// <summary>
    /// Hands back the same five values the public constructor takes, with the first four coming
    /// from the base accessors.
    /// </summary>
    public void Deconstruct(out ElementKind gsubTable, out ushort lookupListIndex, out uint lookupTableOffset, out uint lookupTableLength, out BrushStyle2 affineTransform)
    {
        gsubTable = aoed();
        lookupListIndex = aoee();
        lookupTableOffset = aoeg();
        lookupTableLength = aoei();
        affineTransform = GetMatrix();
    }
#nullable restore
}
