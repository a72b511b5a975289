using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly partial struct FloatSlice
{
    /// <summary>
    /// Raw pointer to the first float. The struct does not own or free this memory, so the creator
    /// must keep the buffer alive while any slice or span from it is in use.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly unsafe float* data;
    /// <summary>
    /// Index that ReadVector uses to pick an element from a Vector4 span. AsSpan does not add it to
    /// the pointer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;
    /// <summary>
    /// Number of floats exposed by AsSpan and walked by CopyFromDoubles.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal unsafe FloatSlice(int offset, float* data, int length)
    {
        this.offset = offset;
        this.data = data;
        this.length = length;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int Offset() => this.offset;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int Length() => this.length;

    /// <summary>
    /// Builds a new span of Length floats starting at data itself on every call.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe Span<float> AsSpan() => new(this.data, this.Length());

    /// <summary>
    /// Indexing vectors at Offset throws IndexOutOfRangeException when the offset is outside the
    /// span, and it does so before isr runs. isr receives a reference into vectors.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector4 ReadVector(Span<Vector4> vectors) => this.isr(ref vectors[this.Offset()]);

    /// <summary>
    /// Keeps the pointer and length and replaces only the offset. For example, Slice(4) on an
    /// 8-float slice still spans the same 8 floats, but ReadVector then reads vectors[4].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal unsafe FloatSlice Slice(int offset) => new(offset, this.data, this.Length());

    /// <summary>
    /// Narrows the first Length doubles to float in place. values must hold at least Length items
    /// or indexing throws, and extra entries are ignored. Doubles outside float range become
    /// infinity.
    /// </summary>
    internal void CopyFromDoubles(Span<double> values)
    {
        for (int i = 0; i < this.Length(); i++)
        {
            this.AsSpan()[i] = (float)values[i];
        }
    }
}

internal sealed class VectorFactory2
{
    public VectorFactory2()
    {
    }

    /// <summary>
    /// Passes ajqe, ajqf and ajqg through the same method on ajqh and then hands ajqh itself over
    /// as the fourth argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public AlignmentPresets Create(in TransformedPoint point)
    {
        return new AlignmentPresets(point.ajqh.__n77e588e52e9d80d09184d53c(point.ajqe),
            point.ajqh.__n77e588e52e9d80d09184d53c(point.ajqf),
            point.ajqh.__n77e588e52e9d80d09184d53c(point.ajqg),
            point.ajqh);
    }
}

internal abstract class SpanRasterizerBase
{
    protected internal SpanDescriptor[] Items;
    protected internal int Count;
    /// <summary>
    /// Sized to the constructor's count rather than to Items.Length, so ClearVisited resets exactly
    /// Count flags.
    /// </summary>
    protected internal bool[] Visited;
    protected internal bool IsDirty;

    public abstract bool Matches(IntGrid grid, CurveNode node, int x, int y);

    public abstract void Apply(CurveNode node, int x, int y);

    public SpanRasterizerBase(SpanDescriptor[] items, int count)
    {
        this.Items = items;
        this.Count = count;
        // A new bool array starts all false. A negative count makes this allocation throw
        // OverflowException.
        this.Visited = new bool[count];
    }

    public virtual SpanDescriptor[] GetItems() => this.Items;

    public virtual void ClearVisited()
    {
        for (int i = 0; i < this.Count; i++)
        {
            this.Visited[i] = false;
        }
    }
}

internal struct OvalStroke : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 center;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DoubleSize size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double strokeWidth;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Bounds explicitBounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds cachedBounds;

    public OvalStroke(Vector2 center, DoubleSize size, double strokeWidth, Bounds bounds)
    {
        this.center = center;
        this.size = size;
        this.strokeWidth = strokeWidth;
        this.explicitBounds = bounds;
        this.cachedBounds = Bounds.kex;
    }

    /// <summary>
    /// Passes Bounds.kex as the explicit bounds.
    /// </summary>
    public OvalStroke(Vector2 center, DoubleSize size, double strokeWidth) : this(center, size, strokeWidth, Bounds.kex)
    {
    }

    public void SetEnabled(bool enabled)
    {
    }

    [SpecialName]
    public Bounds __n044dbd6a007ca3ed425dbef0()
    {
        // When kfm holds for the cache, the base rectangle comes from center and size if kfm also
        // holds for explicitBounds, and from explicitBounds otherwise. kgk then receives half the
        // stroke width, so a width of 4 passes 2.
        if (this.cachedBounds.kfm())
        {
            // The result is stored on this struct value, so callers holding a copy compute it
            // again.
            this.cachedBounds = Bounds.kgk(this.explicitBounds.kfm() ?
                BoundsBox.ComputeBounds(this.center, this.size) : this.explicitBounds, this.strokeWidth / 2);
        }
        return this.cachedBounds;
    }

    [SpecialName]
    public Matrix3x2 GetMatrix() => Matrix3x2.Identity;
}

internal sealed class MagicHeaderReader : IPixelDecoder
{
    public MagicHeaderReader()
    {
    }

    [SpecialName]
    public int __n3df6a5b67d50f0d4defda245() => 8;

    /// <summary>
    /// Returns null on no match, otherwise the instance supplied by DescriptorProvider.
    /// </summary>
    public FormatKey Decode(ReadOnlySpan<byte> data)
    {
        if (!this.IsMatch(data))
            return null;

        return DescriptorProvider.GetInstance();
    }

    /// <summary>
    /// The length check runs first because ReadUInt64BigEndian throws when given fewer than 8
    /// bytes. The first eight bytes are compared as one big-endian unsigned 64-bit value.
    /// </summary>
    private bool IsMatch(ReadOnlySpan<byte> data) =>
        data.Length >= this.__n3df6a5b67d50f0d4defda245() &&
        BinaryPrimitives.ReadUInt64BigEndian(data) ==
        9894494448401390090ul;
}

internal sealed class DefaultSource : BaseNode
{
    public DefaultSource() : base(Defaults.GetPolaroid())
    {
    }
}

internal class ComponentBase : CostNodeBase
{
    /// <summary>
    /// Stays null on a root built through the constructor; only children made by Visit receive one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ExecutionContext payload;

    public ComponentBase(CostNodeBase parent = null) : base(parent)
    {
    }

    public ExecutionContext Payload() => this.payload;

    private void SetPayload(ExecutionContext context)
    {
        this.payload = context;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal override CostNodeBase Visit(ExecutionContext context)
    {
        // Each call appends a new child wrapping the context, so two visits with the same context
        // give two children. The child is returned so that later visits nest under it.
        var child = new ComponentBase(this);
        (child as ComponentBase).SetPayload(context);
        this.acls.Add(child);

        return child;
    }

    [IndexerName("Children")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ComponentBase this[int index]
    {
        get
        {
            // Out-of-range indexes throw InvalidOperationException, and a child that is not a
            // ComponentBase makes the cast throw.
            if (index < 0 || index >= this.acls.Count)
                throw new InvalidOperationException();
            return (ComponentBase)this.acls[index];
        }
    }

    public ComponentBase GetChild(int index)
    {
        if (index < 0 || index >= this.acls.Count)
            throw new InvalidOperationException();
        return (ComponentBase)this.acls[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double TotalValue()
    {
        double result = this.Payload() == null ? 0 : MathHelper.akos(this.Payload());
        foreach (var child in this.acls)
        {
            result += ((ComponentBase)child).TotalValue();
        }
        return result;
    }
}
