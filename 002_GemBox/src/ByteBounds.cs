/// <summary>
/// Pairs two byte segments as inclusive per-position bounds: byte i of a value fits when it lies
/// between Lower[i] and Upper[i]. The length is whatever jgb reports for Lower, and Upper is
/// indexed over the same positions. Each check walks positions from zero and stops at the first
/// byte that falls outside.
/// </summary>
internal struct ByteBounds {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ByteSegment Lower;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ByteSegment Upper;
    public ByteBounds(ByteSegment lower, ByteSegment upper) {
        Lower = lower;
        Upper = upper;
    }
    public int GetLength() => Lower.jgb();
    public bool Overlaps(ByteBounds other) {
        // Only the shorter of the two lengths is compared. For example, Upper [7F FF] against
        // another Lower [80 00] fails at position 0, because 7F < 80.
        for (int index = 0, count = System.Math.Min(GetLength(), other.GetLength()); index < count; index++) if (Upper[index] < other.Lower[index] || other.Upper[index] < Lower[index]) return false;
        return true;
    }
    public bool Contains(in ByteSegment value) {
        for (int index = 0, count = GetLength(); index < count; index++) {
            var item = value[index];
            if (item < Lower[index] || item > Upper[index]) return false;
        }
        return true;
    }
    public bool ContainsPrefix(in ByteSegment value) {
        var length = value.jgb();
        // A value longer than the bounds can never be a prefix, so it is rejected before any byte
        // is read.
        if (GetLength() < length) return false;
        for (var index = 0; index < length; index++) {
            var item = value[index];
            if (item < Lower[index] || item > Upper[index]) return false;
        }
        return true;
    }
}
