/*
 * An immutable pair of unsigned integers with value equality. Two pairs are equal only when both
 * halves match. The hash is Left XOR Right, so (1,2) and (2,1) share a hash but are not equal.
 * ToString shows "3/7" for (3,7).
 */
using System;
using System.Diagnostics;

readonly struct PackedPair: IEquatable<PackedPair>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly uint left, right;

    public PackedPair(uint left, uint right)
    {
        this.left = left;
        this.right = right;
    }

    public uint Left()
    {
        return this.left;
    }

    public uint Right()
    {
        return this.right;
    }

    public static bool operator ==(PackedPair year, PackedPair other) => year.Equals(other);
    public static bool operator !=(PackedPair year, PackedPair other) => !year.Equals(other);
    public override bool Equals(object obj) => obj is PackedPair other && this.Equals(other);

    public bool Equals(PackedPair other) => this.Left() == other.Left() && this.Right() == other.Right();

    public override int GetHashCode() => (int)(this.Left() ^ this.Right());
    public override string ToString() => (this.Left()).ToString() + "/" + this.Right().ToString();
}
