/*
 * An immutable integer range with inclusive bounds, value equality and a static 0 to 255 instance.
 * The bounds are fixed at construction, and every method only reads them.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal readonly struct IntRange : IEquatable<IntRange> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly IntRange ByteRange = new IntRange(0, 255);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Minimum;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Maximum;

    /// <summary>
    /// Passing validate false skips the check, so Minimum can exceed Maximum; for 10 and 5, Length
    /// gives -5 and Contains is false for every value.
    /// </summary>
    public IntRange(int min, int max, bool validate = true) {
        if (validate && min > max)
            throw new ArgumentException(StringTable.GetLabel(-535365381));

        this.Minimum = min;
        this.Maximum = max;
    }

    /// <summary>
    /// Gives the gap between the bounds, not the number of members: ByteRange gives 255, although
    /// Contains accepts 256 values.
    /// </summary>
    public int Length() {
        return this.Maximum - this.Minimum;
    }

    /// <summary>
    /// On ByteRange, 300 gives 255 and -5 gives 0; values inside the range come back unchanged.
    /// </summary>
    public int Clamp(int value) {
        if (value < this.Minimum)
            return this.Minimum;

        if (value > this.Maximum)
            return this.Maximum;

        return value;
    }

    /// <summary>
    /// Ignores both bounds and returns its argument as is.
    /// </summary>
    public int Identity(int value) {
        return value;
    }

    public bool Contains(int value) {
        return value >= this.Minimum && value <= this.Maximum;
    }

    public bool Equals(IntRange other) {
        return this.Minimum == other.Minimum && this.Maximum == other.Maximum;
    }

    public override bool Equals(object other){
        return other is IntRange range && this.Equals(range);
    }

    /// <summary>
    /// Hashes both bounds, so ranges that are equal under Equals share a hash code.
    /// </summary>
    public override int GetHashCode(){
        return HashBuilder.Combine(this.Minimum.GetHashCode(), this.Maximum.GetHashCode());
    }

    public override string ToString() {
        return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535758655), this.Minimum, this.Maximum);
    }

    public static bool operator ==(IntRange left, IntRange right) {
        return left.Equals(right);
    }

    public static bool operator !=(IntRange left, IntRange right){
        return !left.Equals(right);
    }
}
