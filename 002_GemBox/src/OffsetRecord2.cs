/// <summary>
/// Immutable drawing record that adds a two-dimensional offset to the kind, flags, size and data
/// size held by DrawingElement. ReadFrom is called after the header values are already known. It
/// reads the X float and then the Y float, and Apply turns the offset into a translation that is
/// multiplied into the render state's transform. Equality, hashing, cloning and deconstruction all
/// extend the base fields with the offset. ToString reuses AppendFields, so the base fields print
/// before the offset.
/// </summary>
internal sealed class OffsetRecord2 : DrawingElement, System.IEquatable<OffsetRecord2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 offset;
    public OffsetRecord2(ElementKind kind, ushort flags, uint size, uint dataSize, System.Numerics.Vector2 offset) : base(kind, flags, size, dataSize)
    {
        this.offset = offset;
    }

    protected OffsetRecord2(OffsetRecord2 other) : base(other)
    {
        offset = other.offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRuntimeType() => typeof(OffsetRecord2);

    public System.Numerics.Vector2 GetOffset() => offset;

    public static OffsetRecord2 ReadFrom(System.IO.Stream stream, ElementKind kind, ushort flags, uint size, uint dataSize)
    {
        // Coordinates are read X first, then Y, each as one float taken from the stream's current
        // position.
        float x = StreamExtensions5.ReadSingle(stream);
        float y = StreamExtensions5.ReadSingle(stream);

        return new OffsetRecord2(kind, flags, size, dataSize, new System.Numerics.Vector2(x, y));
    }

    /// <summary>
    /// MultiplyTransform receives a pure translation matrix: for an offset of (5, -2) its M31 and
    /// M32 are 5 and -2, and its other entries match the identity.
    /// </summary>
    public override void Apply(RenderState4 state) => state.MultiplyTransform(System.Numerics.Matrix3x2.CreateTranslation(GetOffset()));

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898431986));

        builder.Append(ResourceStrings.ResolveString(1898437097));
        // AppendFields here always returns true, so a space is always written before the closing
        // brace.
        if (AppendFields(builder))
            builder.Append(' ');
        builder.Append('}');

        return builder.ToString();
    }

    protected override bool AppendFields(System.Text.StringBuilder builder)
    {
        // The separator is added only when the base wrote at least one field, so the offset label
        // never follows an empty separator.
        if (base.AppendFields(builder))
            builder.Append(ResourceStrings.ResolveString(1898437567));

        builder.Append(ResourceStrings.ResolveString(1898445328));
        builder.Append(GetOffset().ToString());

        return true;
    }

    public static bool operator !=(OffsetRecord2 left, OffsetRecord2 right) => !(left == right);

    public static bool operator ==(OffsetRecord2 left, OffsetRecord2 right)
    {
        if (((object)left) == ((object)right))
            return true;

        return ((object)left != null) && left.Equals(right);
    }

    /// <summary>
    /// Combines the base hash with the offset's hash, so records with equal base fields and equal
    /// offsets hash alike.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<System.Numerics.Vector2>.Default.GetHashCode(offset);

    public override bool Equals(object obj) => Equals(obj as OffsetRecord2);

    /// <summary>
    /// Routes through the object overload, which casts to OffsetRecord2, so a DrawingElement of any
    /// other type compares unequal.
    /// </summary>
    public sealed override bool Equals(DrawingElement other) => ((object)this).Equals(other);

    public bool Equals(OffsetRecord2 other)
    {
        if (((object)this) == ((object)other))
            return true;

        // base.Equals compares the shared header fields, then the two offsets are compared
        // component by component with no tolerance.
        return ((object)other != null) && base.Equals(other) && System.Collections.Generic.EqualityComparer<System.Numerics.Vector2>.Default.Equals(offset, other.offset);
    }

    /// <summary>
    /// The copy goes through the protected copy constructor, which copies the base state and then
    /// the offset.
    /// </summary>
    public override OffsetRecord2 Clone() => new OffsetRecord2(this);

    /// <summary>
    /// Outputs follow the constructor's parameter order, so deconstructed values can be passed
    /// straight back to it.
    /// </summary>
    public void Deconstruct(out ElementKind kind, out ushort flags, out uint size, out uint dataSize, out System.Numerics.Vector2 offset)
    {
        kind = GetKind();
        flags = GetFlags();
        size = GetSize();
        dataSize = GetDataSize();
        offset = GetOffset();
    }
}
