/*
 * A mutable pair of gka bounds with value equality, a copy constructor and a deconstructor.
 * Resolve turns the pair into an offset and length for a sequence of a given length. Each bound
 * resolves to bjks() when bjkt() is false, or to length minus bjks() when it is true. The factory
 * methods fill the side that is not given with gka.bjko() or gka.bjkp().
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal sealed class IndexRange : System.IEquatable<IndexRange>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private gka start;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private gka end;

    /// <summary>
    /// Resolve treats the second bound as exclusive: the resolved length is end minus start.
    /// </summary>
    public IndexRange(gka start, gka endInclusive)
    {
        this.start = start;
        this.end = endInclusive;
    }

    protected IndexRange(IndexRange original)
    {
        this.start = original.start;
        this.end = original.end;
    }

    /// <summary>
    /// Equality requires this type to match as well, and it also feeds the hash.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected System.Type RuntimeType => typeof(IndexRange);

    public gka GetStart()
    {
        return this.start;
    }

    public void SetStart(gka value)
    {
        this.start = value;
    }

    public gka GetEnd()
    {
        return this.end;
    }

    public void SetEnd(gka value)
    {
        this.end = value;
    }

    public override string ToString()
    => $"{this.GetStart()}{ResourceStrings.GetString(-1864751315)}{this.GetEnd()}";

    public static IndexRange FromStart(gka start) => new IndexRange(start, gka.bjkp());

    public static IndexRange FromEnd(gka end) => new IndexRange(gka.bjko(), end);

    public static IndexRange Full() => new IndexRange(gka.bjko(), gka.bjkp());

    /// <summary>
    /// Example: with length 10, a start of 2 read directly and an end of 3 counted from length, the
    /// end becomes 7 and the result is (2, 5).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int Offset, int Length) Resolve(int length)
    {
        int index;
        gka startIndex = this.GetStart();
        if (startIndex.bjkt())
            index = length - startIndex.bjks();
        else
            index = startIndex.bjks();

        int endIndex;
        gka endValue = this.GetEnd();
        if (endValue.bjkt())
            endIndex = length - endValue.bjks();
        else
            endIndex = endValue.bjks();

        // The uint casts turn negative indexes into huge values. One pair of comparisons therefore
        // rejects negatives, an end past length and a start after end. A start equal to the end is
        // allowed and gives length 0.
        if ((uint)endIndex > (uint)length || (uint)index > (uint)endIndex)
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864751340));
        return (index, endIndex - index);
    }

    protected bool PrintMembers(System.Text.StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException, rather than overflowing the stack, if
        // printing recurses too deeply.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings.GetString(-1865246648));
        builder.Append(GetStart().ToString());
        builder.Append(ResourceStrings.GetString(-1865246692));
        builder.Append(GetEnd().ToString());
        return true;
    }

    public static bool operator !=(IndexRange left, IndexRange right) => !(left == right);

    /// <summary>
    /// ReferenceEquals handles both sides being null. Otherwise a null left gives false, and a
    /// non-null left defers to Equals.
    /// </summary>
    public static bool operator ==(IndexRange left, IndexRange right) => object.ReferenceEquals(left, right) || (left is object && left.Equals(right));

    /// <summary>
    /// The hash mixes type, start and end using the multiplier -1521134295. SetStart and SetEnd
    /// change it, so an instance's hash is not fixed after construction.
    /// </summary>
    public override int GetHashCode()
    => (System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(this.RuntimeType) * -1521134295 + System.Collections.Generic.EqualityComparer<gka>.Default.GetHashCode(this.start)) * -1521134295 + System.Collections.Generic.EqualityComparer<gka>.Default.GetHashCode(this.end);

    public override bool Equals(object obj) => this.Equals(obj as IndexRange);

    public bool Equals(IndexRange other) => object.ReferenceEquals(this, other) || (other is object && this.RuntimeType == other.RuntimeType && System.Collections.Generic.EqualityComparer<gka>.Default.Equals(this.start, other.start) && System.Collections.Generic.EqualityComparer<gka>.Default.Equals(this.end, other.end));

    /// <summary>
    /// Copies both bounds into a new instance through the protected copy constructor.
    /// </summary>
    public IndexRange Clone() => new IndexRange(this);

    public void Deconstruct(out gka start, out gka endInclusive)
    {
        start = this.GetStart();
        endInclusive = this.GetEnd();
    }
}
