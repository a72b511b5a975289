/*
 * Holds an array of unsigned integers as a curve set with a data kind, and compares by kind and by
 * the array contents rather than by the array instance.
 */
using System;

internal sealed class UInt32ArrayData : CurveSetBase, IEquatable<UInt32ArrayData>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly uint[] values;

    public UInt32ArrayData(uint[] values)
        : this(values, FixedDataKind.Unknown) { }

    public UInt32ArrayData(uint[] values, FixedDataKind kind)
        : base(CurveKind.UInt32Array, kind)
    {
        // A null array is rejected with an ArgumentNullException.
        this.values = values ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865157537));
    }

    public uint[] GetValues() => values;

    public override bool Equals(CurveSetBase other)
    {
        var data = other as UInt32ArrayData;
        // Any other curve-set type compares unequal.
        return data != null && Equals(data);
    }

    public bool Equals(UInt32ArrayData other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Two separate arrays holding the same numbers in the same order count as equal, if the
        // base comparison also agrees.
        return base.Equals(other)
            && GetValues().AsSpan().SequenceEqual(other.GetValues());
    }

    public override bool Equals(object other)
    {
        var data = other as UInt32ArrayData;
        return data != null && Equals(data);
    }

    public override int GetHashCode()
    {
        // The array is hashed by contents, as Equals compares them.
        var hash = new HashCombiner();
        // The kind is added first, then each value in order.
        hash.Add(GetKind());
        foreach (uint value in GetValues())
            hash.Add(value);
        return hash.ToHashCode();
    }
}
