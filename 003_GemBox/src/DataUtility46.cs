/*
 * An immutable vector of exactly four doubles, used where a DoubleVector is expected. Equality and
 * hashing both go through DoubleComparer element by element, so vectors that compare equal also
 * hash the same.
 */
using System;
using System.Diagnostics;

internal sealed class QuadrupleValue : DoubleVector {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double second;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double third;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double fourth;

    internal QuadrupleValue(double first, double second, double third, double fourth) {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }

    public override int GetCount() {
        return 4;
    }

    /// <summary>
    /// An index outside 0 to 3 returns NaN instead of throwing.
    /// </summary>
    protected override double GetValue(int index) {
        switch (index) {
            case 0:
                return this.first;
            case 1:
                return this.second;
            case 2:
                return this.third;
            case 3:
                return this.fourth;
            default:
                return double.NaN;
        }
    }

    /// <summary>
    /// When the other vector is also a QuadrupleValue, its fields are compared directly. Any other
    /// vector is read through its indexer at positions 0 to 3, and its count is not compared.
    /// </summary>
    protected internal override bool ValuesEqual(DoubleVector other) {
        if (other is QuadrupleValue quadruple) {
            return Comparers.DoubleComparer.Equals(this.first, quadruple.first)
                && Comparers.DoubleComparer.Equals(this.second, quadruple.second)
                && Comparers.DoubleComparer.Equals(this.third, quadruple.third)
                && Comparers.DoubleComparer.Equals(this.fourth, quadruple.fourth);
        }
        return Comparers.DoubleComparer.Equals(this.first, other[0])
            && Comparers.DoubleComparer.Equals(this.second, other[1])
            && Comparers.DoubleComparer.Equals(this.third, other[2])
            && Comparers.DoubleComparer.Equals(this.fourth, other[3]);
    }

    /// <summary>
    /// Uses the same comparer as ValuesEqual, so that equal values give equal hashes.
    /// </summary>
    public override void CombineHash(ref HashBuilder hash) {
        hash.Add(Comparers.DoubleComparer.GetHashCode(this.first));
        hash.Add(Comparers.DoubleComparer.GetHashCode(this.second));
        hash.Add(Comparers.DoubleComparer.GetHashCode(this.third));
        hash.Add(Comparers.DoubleComparer.GetHashCode(this.fourth));
    }
}
