/*
 * A one-component DoubleVector that holds a single double: the count is 1 and every index returns
 * that value. Equality and hashing both go through Comparers.aofu.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class GraySpaceValue : DoubleVector
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double value;

    internal GraySpaceValue(double value)
    {
        this.value = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly GraySpaceValue One = new GraySpaceValue(1);

    [SpecialName]
    public override int GetCount()
    {
        return 1;
    }

    protected override double GetValue(int index)
    {
        return value;
    }

    protected internal override bool __nb9afec6a66d83bf9a0adf36b(DoubleVector other)
    {
        // Another GraySpaceValue is compared by its stored value; any other vector is compared by
        // its element 0.
        return Comparers.aofu.Equals(value, other is GraySpaceValue otherU1 ? otherU1.value : other[0]);
    }

    public override void CombineHash(ref HashBuilder value)
    {
        value.bjpe(Comparers.aofu.GetHashCode(this.value));
    }
}
