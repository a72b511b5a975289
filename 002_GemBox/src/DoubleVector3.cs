/*
 * Holds a three-part color value of doubles behind the ColorValue4 interface. It exposes the parts
 * by index and compares and hashes them through Comparers.Comparer2, so equality and hash codes
 * agree.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

sealed class DoubleVector3 : ColorValue4
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double second;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double third;

    internal DoubleVector3(double c0, double c1, double c2)
    {
        this.first = c0;
        this.second = c1;
        this.third = c2;
    }

    [SpecialName]
    public override int GetCount()
    {
        return 3;
    }

    protected override double GetComponent(int index)
    {
        // Indices 0, 1 and 2 map to the three stored values. Any other index, including a negative
        // one, yields NaN instead of throwing.
        switch (index)
        {
            case 0:
                return this.first;
            case 1:
                return this.second;
            case 2:
                return this.third;
            default:
                return Double.NaN;
        }
    }

    protected internal override bool ValuesEqual(ColorValue4 other)
    {
        // Two instances of this class compare their fields directly and skip the indexer.
        if (other is DoubleVector3 vector)
        {
            return
                Comparers.Comparer2.Equals(this.first, vector.first) &&
                Comparers.Comparer2.Equals(this.second, vector.second) &&
                Comparers.Comparer2.Equals(this.third, vector.third);
        }
        // Any other ColorValue4 is read through its indexer at positions 0 to 2 and matched part
        // by part with the same comparer.
        return
            Comparers.Comparer2.Equals(this.first, other[0]) &&
            Comparers.Comparer2.Equals(this.second, other[1]) &&
            Comparers.Comparer2.Equals(this.third, other[2]);
    }

    /// <summary>
    /// Each part is hashed with the comparer that ValuesEqual uses, so values it treats as equal
    /// give the same hash.
    /// </summary>
    public override void AddHashComponents(ref HashCode hash)
    {
        hash.Add(Comparers.Comparer2.GetHashCode(this.first));
        hash.Add(Comparers.Comparer2.GetHashCode(this.second));
        hash.Add(Comparers.Comparer2.GetHashCode(this.third));
    }
}
