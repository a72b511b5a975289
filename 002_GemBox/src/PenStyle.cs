/// <summary>
/// Immutable pen description whose optional parts are governed by PenProperties flags. A part
/// counts toward the serialized size and is written only when its flag bit is set, yet every field
/// is always stored. GetSize and Write walk the flags in the same order, so the byte count GetSize
/// reports for an instance matches what Write emits for it. Equality, hashing and ToString cover
/// every stored field, including those whose flags are clear.
/// </summary>
internal sealed class PenStyle : RecordBase, System.IEquatable<PenStyle>
{
    /// <summary>
    /// Bit set that decides which of the following fields belong to the serialized form; fields
    /// whose bit is clear still keep their values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PenProperties flags;
    /// <summary>
    /// Written through its own WriteTo when the Transform flag is set, and counted by GetSize as 24
    /// bytes.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BrushStyle2 transform;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LineCap2 startCap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LineCap2 endCap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LineJoin3 join;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float miterLimit;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LineStyleKind lineStyle;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LineJoinType dashedLineCap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float dashedLineOffset;
    /// <summary>
    /// Variable-length part: both its size and its bytes come from the object itself, and a null
    /// value adds nothing to either.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FloatArray dashedLine;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ArcCenter nonCenter;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CompoundLineRecord compoundLine;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ByteBlob customStartCap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CustomEndCapInfo customEndCap;

    /// <summary>
    /// Arguments are stored as given and are not checked against flags. For example, a dashed line
    /// supplied with the DashedLine bit clear is kept, compared and printed, but it is neither
    /// sized nor written.
    /// </summary>
    public PenStyle(PenProperties flags, BrushStyle2 transform, LineCap2 startCap, LineCap2 endCap, LineJoin3 join, float miterLimit, LineStyleKind lineStyle, LineJoinType dashedLineCap, float dashedLineOffset, FloatArray dashedLine, ArcCenter nonCenter, CompoundLineRecord compoundLine, ByteBlob customStartCap, CustomEndCapInfo customEndCap)
    {
        this.flags = flags;
        this.transform = transform;
        this.startCap = startCap;
        this.endCap = endCap;
        this.join = join;
        this.miterLimit = miterLimit;
        this.lineStyle = lineStyle;
        this.dashedLineCap = dashedLineCap;
        this.dashedLineOffset = dashedLineOffset;
        this.dashedLine = dashedLine;
        this.nonCenter = nonCenter;
        this.compoundLine = compoundLine;
        this.customStartCap = customStartCap;
        this.customEndCap = customEndCap;
    }

    /// <summary>
    /// Copy constructor used by Clone; it assigns every field from other one by one, so the clone
    /// compares equal to its source.
    /// </summary>
    protected PenStyle(PenStyle other)
    {
        flags = other.flags;
        transform = other.transform;
        startCap = other.startCap;
        endCap = other.endCap;
        join = other.join;
        miterLimit = other.miterLimit;
        lineStyle = other.lineStyle;
        dashedLineCap = other.dashedLineCap;
        dashedLineOffset = other.dashedLineOffset;
        dashedLine = other.dashedLine;
        nonCenter = other.nonCenter;
        compoundLine = other.compoundLine;
        customStartCap = other.customStartCap;
        customEndCap = other.customEndCap;
    }

    /// <summary>
    /// Compared first in Equals and hashed first in GetHashCode; it always yields typeof(PenStyle).
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected System.Type RuntimeType => typeof(PenStyle);

    /// <summary>
    /// Sums byte counts for flagged parts only. Each scalar or enum counts 4 bytes, the transform
    /// counts 24, and each variable-length part reports its own size, or 0 when it is null. For
    /// example, flags Transform, Join and MiterLimit give 24 + 4 + 4 = 32.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public uint GetSize()
    {
        uint size = 0;

        // Each test masks a single bit and checks for a nonzero result, so bits are counted
        // independently and any bits not listed here are ignored.
        if ((GetFlags() & PenProperties.Transform) > 0)
            size += 24;
        if ((GetFlags() & PenProperties.StartCap) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.EndCap) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.Join) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.MiterLimit) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.LineStyle) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.DashedLineCap) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.DashedLineOffset) > 0)
            size += 4;
        // A null variable-length part counts as 0 even when its flag is set, which matches Write
        // skipping it with a null-conditional call.
        if ((GetFlags() & PenProperties.DashedLine) > 0)
            size += GetDashedLine()?.GetSize() ?? 0;
        if ((GetFlags() & PenProperties.NonCenter) > 0)
            size += 4;
        if ((GetFlags() & PenProperties.CompoundLine) > 0)
            size += GetCompoundLine()?.GetSize() ?? 0;
        if ((GetFlags() & PenProperties.CustomStartCap) > 0)
            size += GetCustomStartCap()?.GetSize() ?? 0;
        if ((GetFlags() & PenProperties.CustomEndCap) > 0)
            size += GetCustomEndCap()?.GetSize() ?? 0;

        return size;
    }

    public PenProperties GetFlags() => flags;

    public BrushStyle2 GetTransform() => transform;

    public LineCap2 GetStartCap() => startCap;

    public LineCap2 GetEndCap() => endCap;

    public LineJoin3 GetJoin() => join;

    public float GetMiterLimit() => miterLimit;

    public LineStyleKind GetLineStyle() => lineStyle;

    public LineJoinType GetDashedLineCap() => dashedLineCap;

    public float GetDashedLineOffset() => dashedLineOffset;

    public FloatArray GetDashedLine() => dashedLine;

    public ArcCenter GetNonCenter() => nonCenter;

    public CompoundLineRecord GetCompoundLine() => compoundLine;

    public ByteBlob GetCustomStartCap() => customStartCap;

    public CustomEndCapInfo GetCustomEndCap() => customEndCap;

    public void Apply(RenderState4 state)
    {
    }

    public void Write(System.IO.Stream stream)
    {
        // Unlike the variable-length parts below, the transform is called without a null check, so
        // it must be non-null whenever its flag is set.
        if ((GetFlags() & PenProperties.Transform) > 0)
            GetTransform().WriteTo(stream);
        // Enum fields go through WriteEnum and floats through WriteSingle, and GetSize counts each
        // of them as 4 bytes.
        if ((GetFlags() & PenProperties.StartCap) > 0)
            StreamExtensions5.WriteEnum(stream, GetStartCap());
        if ((GetFlags() & PenProperties.EndCap) > 0)
            StreamExtensions5.WriteEnum(stream, GetEndCap());
        if ((GetFlags() & PenProperties.Join) > 0)
            StreamExtensions5.WriteEnum(stream, GetJoin());
        if ((GetFlags() & PenProperties.MiterLimit) > 0)
            StreamExtensions5.WriteSingle(stream, GetMiterLimit());
        if ((GetFlags() & PenProperties.LineStyle) > 0)
            StreamExtensions5.WriteEnum(stream, GetLineStyle());
        if ((GetFlags() & PenProperties.DashedLineCap) > 0)
            StreamExtensions5.WriteEnum(stream, GetDashedLineCap());
        if ((GetFlags() & PenProperties.DashedLineOffset) > 0)
            StreamExtensions5.WriteSingle(stream, GetDashedLineOffset());
        // Null-conditional calls skip an absent part, which keeps the written length in line with
        // GetSize counting a null part as 0.
        if ((GetFlags() & PenProperties.DashedLine) > 0)
            GetDashedLine()?.WriteTo(stream);
        if ((GetFlags() & PenProperties.NonCenter) > 0)
            StreamExtensions5.WriteEnum(stream, GetNonCenter());
        if ((GetFlags() & PenProperties.CompoundLine) > 0)
            GetCompoundLine()?.WriteTo(stream);
        if ((GetFlags() & PenProperties.CustomStartCap) > 0)
            GetCustomStartCap()?.WriteTo(stream);
        if ((GetFlags() & PenProperties.CustomEndCap) > 0)
            GetCustomEndCap()?.WriteTo(stream);
    }

    /// <summary>
    /// Starts from one resolved label, appends a second, then the labelled fields and a closing
    /// brace. AppendFields always returns true here, so a space always precedes the brace.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898432323));

        builder.Append(ResourceStrings.ResolveString(1898437097));

        if (AppendFields(builder))
            builder.Append(' ');

        builder.Append('}');

        return builder.ToString();
    }

    protected bool AppendFields(System.Text.StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when stack space runs low, which bounds
        // recursion when nested parts print themselves.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append(ResourceStrings.ResolveString(1898430724));
        // The size is recomputed from the flags each time the text is built; it is not stored.
        builder.Append(GetSize().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432359));
        builder.Append(GetFlags().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432399));
        // Parts appended without an explicit ToString go through Append(object), which adds
        // nothing for null, so an absent part shows only its label.
        builder.Append(GetTransform());
        builder.Append(ResourceStrings.ResolveString(1898432434));
        builder.Append(GetStartCap().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432478));
        builder.Append(GetEndCap().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432456));
        builder.Append(GetJoin().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432504));
        builder.Append(GetMiterLimit().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432486));
        builder.Append(GetLineStyle().ToString());
        builder.Append(ResourceStrings.ResolveString(1898431507));
        builder.Append(GetDashedLineCap().ToString());
        builder.Append(ResourceStrings.ResolveString(1898431536));
        builder.Append(GetDashedLineOffset().ToString());
        builder.Append(ResourceStrings.ResolveString(1898431582));
        builder.Append(GetDashedLine());
        builder.Append(ResourceStrings.ResolveString(1898431552));
        builder.Append(GetNonCenter().ToString());
        builder.Append(ResourceStrings.ResolveString(1898431592));
        builder.Append(GetCompoundLine());
        builder.Append(ResourceStrings.ResolveString(1898431628));
        builder.Append(GetCustomStartCap());
        builder.Append(ResourceStrings.ResolveString(1898431666));
        builder.Append(GetCustomEndCap());

        return true;
    }

    public static bool operator !=(PenStyle left, PenStyle right) => !(left == right);

    /// <summary>
    /// The reference check covers both the both-null and the same-instance cases. After it, a null
    /// left yields false, and Equals handles a null right.
    /// </summary>
    public static bool operator ==(PenStyle left, PenStyle right)
    {
        if (((object)left) == ((object)right))
            return true;

        return ((object)left != null) && left.Equals(right);
    }

    /// <summary>
    /// Folds RuntimeType and then every field in declaration order. At each step the running value
    /// is multiplied by the constant and the next field's hash is added, with int overflow wrapping
    /// in an unchecked context. Fields whose flags are clear still change the hash.
    /// </summary>
    public override int GetHashCode() =>
        (((((((((((((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(RuntimeType) * -1521134295 +
        System.Collections.Generic.EqualityComparer<PenProperties>.Default.GetHashCode(flags)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<BrushStyle2>.Default.GetHashCode(transform)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<LineCap2>.Default.GetHashCode(startCap)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<LineCap2>.Default.GetHashCode(endCap)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<LineJoin3>.Default.GetHashCode(join)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(miterLimit)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<LineStyleKind>.Default.GetHashCode(lineStyle)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<LineJoinType>.Default.GetHashCode(dashedLineCap)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(dashedLineOffset)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<FloatArray>.Default.GetHashCode(dashedLine)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<ArcCenter>.Default.GetHashCode(nonCenter)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<CompoundLineRecord>.Default.GetHashCode(compoundLine)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<ByteBlob>.Default.GetHashCode(customStartCap)) * -1521134295 +
        System.Collections.Generic.EqualityComparer<CustomEndCapInfo>.Default.GetHashCode(customEndCap);

    public override bool Equals(object obj) => Equals(obj as PenStyle);

    public bool Equals(PenStyle other)
    {
        if (((object)this) == ((object)other))
            return true;

        // Every field is compared with its default equality comparer, so floats follow
        // float.Equals, under which NaN equals NaN. Unflagged fields take part too, so two pens
        // that would write the same bytes can still compare unequal.
        return ((object)other != null) && RuntimeType == other.RuntimeType &&
        System.Collections.Generic.EqualityComparer<PenProperties>.Default.Equals(flags, other.flags) &&
        System.Collections.Generic.EqualityComparer<BrushStyle2>.Default.Equals(transform, other.transform) &&
        System.Collections.Generic.EqualityComparer<LineCap2>.Default.Equals(startCap, other.startCap) &&
        System.Collections.Generic.EqualityComparer<LineCap2>.Default.Equals(endCap, other.endCap) &&
        System.Collections.Generic.EqualityComparer<LineJoin3>.Default.Equals(join, other.join) &&
        System.Collections.Generic.EqualityComparer<float>.Default.Equals(miterLimit, other.miterLimit) &&
        System.Collections.Generic.EqualityComparer<LineStyleKind>.Default.Equals(lineStyle, other.lineStyle) &&
        System.Collections.Generic.EqualityComparer<LineJoinType>.Default.Equals(dashedLineCap, other.dashedLineCap) &&
        System.Collections.Generic.EqualityComparer<float>.Default.Equals(dashedLineOffset, other.dashedLineOffset) &&
        System.Collections.Generic.EqualityComparer<FloatArray>.Default.Equals(dashedLine, other.dashedLine) &&
        System.Collections.Generic.EqualityComparer<ArcCenter>.Default.Equals(nonCenter, other.nonCenter) &&
        System.Collections.Generic.EqualityComparer<CompoundLineRecord>.Default.Equals(compoundLine, other.compoundLine) &&
        System.Collections.Generic.EqualityComparer<ByteBlob>.Default.Equals(customStartCap, other.customStartCap) &&
        System.Collections.Generic.EqualityComparer<CustomEndCapInfo>.Default.Equals(customEndCap, other.customEndCap);
    }

    /// <summary>
    /// Returns a new instance built by the copy constructor, so the result equals this pen but is a
    /// different reference.
    /// </summary>
    public PenStyle Clone() => new PenStyle(this);

    /// <summary>
    /// Outputs follow the constructor's parameter order. The first seven come through getters and
    /// the rest straight from fields, which return the same values.
    /// </summary>
    public void Deconstruct(out PenProperties flags, out BrushStyle2 transform, out LineCap2 startCap, out LineCap2 endCap, out LineJoin3 join, out float miterLimit, out LineStyleKind lineStyle, out LineJoinType dashedLineCap, out float dashedLineOffset, out FloatArray dashedLine, out ArcCenter nonCenter, out CompoundLineRecord compoundLine, out ByteBlob customStartCap, out CustomEndCapInfo customEndCap)
    {
        flags = GetFlags();
        transform = GetTransform();
        startCap = GetStartCap();
        endCap = GetEndCap();
        join = GetJoin();
        miterLimit = GetMiterLimit();
        lineStyle = GetLineStyle();
        dashedLineCap = this.dashedLineCap;
        dashedLineOffset = this.dashedLineOffset;
        dashedLine = this.dashedLine;
        nonCenter = this.nonCenter;
        compoundLine = this.compoundLine;
        customStartCap = this.customStartCap;
        customEndCap = this.customEndCap;
    }
}
