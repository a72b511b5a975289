using System;
using System.Diagnostics;

/// <summary>
/// Per-dimension byte bounds where minBounds and maxBounds have the same rank.
/// </summary>
internal struct BoundsRange {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ByteSlice minBounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ByteSlice maxBounds;
    public BoundsRange (ByteSlice min, ByteSlice max) {
        this.minBounds = min;
        this.maxBounds = max;
    }
    public Int32 GetRank () {
        return this.minBounds.GetLength ();
    }
    /// <summary>
    /// Despite the name this tests overlap, not containment, comparing only the shared dimensions;
    /// ranks with nothing in common give true.
    /// </summary>
    public Boolean Contains (BoundsRange a) {
        for (Int32 i = 0, length = Math.Min (this.GetRank (), a.GetRank ()); i < length; i++) {
            if (this.maxBounds[i] >= a.minBounds[i]) {
                if (a.maxBounds[i] >= this.minBounds[i]) {
                    continue;
                }
            }
            return false;
        }
        return true;
    }
    public Boolean ContainsPoint (in ByteSlice a) {
        for (Int32 i = 0, length = this.GetRank (); i < length; i++) {
            Byte value;
            ByteSlice c = a;
            value = c[i];
            if (value >= this.minBounds[i]) {
                if (value <= this.maxBounds[i]) {
                    continue;
                }
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// True when every value of a shorter or equal key lies within bounds; an empty key always
    /// matches.
    /// </summary>
    public Boolean ContainsPrefix (in ByteSlice a) {
        Int32 constrainsCount;
        ByteSlice c = a;
        constrainsCount = c.GetLength ();
        if (this.GetRank () < constrainsCount) {
            return false;
        }
        for (Int32 i = 0; i < constrainsCount; i++) {
            c = a;
            Byte value = c[i];
            if (value >= this.minBounds[i]) {
                if (value <= this.maxBounds[i]) {
                    continue;
                }
            }
            return false;
        }
        return true;
    }
}
