/*
 * Describes a box of byte intervals, one inclusive pair minBounds[i]..maxBounds[i] per dimension,
 * and tests other boxes, whole keys and key prefixes against it. The rank comes from minBounds
 * alone, so maxBounds must be at least as long.
 */
using System;
using System.Diagnostics;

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
    /// Returns true when the two boxes overlap on every dimension both have, up to the smaller
    /// rank; for example [2,5] and [5,9] pass because 5 &gt;= 5 and 9 &gt;= 2, so touching ends
    /// count.
    /// </summary>
    public Boolean Contains (BoundsRange other) {
        for (Int32 i = 0, length = Math.Min (this.GetRank (), other.GetRank ()); i < length; i++) {
            if (this.maxBounds[i] >= other.minBounds[i]) {
                if (other.maxBounds[i] >= this.minBounds[i]) {
                    continue;
                }
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// All rank dimensions are read, so key must hold at least rank bytes; any extra bytes are
    /// ignored.
    /// </summary>
    public Boolean ContainsPoint (in ByteSlice key) {
        for (Int32 i = 0, length = this.GetRank (); i < length; i++) {
            Byte value;
            value = key[i];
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
    /// A key longer than the rank fails at once, and an empty key has nothing to check and returns
    /// true.
    /// </summary>
    public Boolean ContainsPrefix (in ByteSlice key) {
        Int32 constrainsCount;
        constrainsCount = key.GetLength ();
        if (this.GetRank () < constrainsCount) {
            return false;
        }
        for (Int32 i = 0; i < constrainsCount; i++) {
            Byte value = key[i];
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
