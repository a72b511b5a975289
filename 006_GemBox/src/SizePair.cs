/// <summary>
/// Immutable pair of FixedCoord values with value equality and formatting. Equality and the hash
/// both use the two coordinates in order, so (a, b) and (b, a) differ unless a equals b. Equal
/// pairs hash alike because HashCombiner receives the same two hashes.
/// </summary>
internal readonly struct SizePair : System.IEquatable<SizePair>, System.IFormattable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FixedCoord first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FixedCoord second;
    public SizePair(FixedCoord first, FixedCoord second) {
        this.first = first;
        this.second = second;
    }
    public FixedCoord First() {
        return first;
    }
    public FixedCoord Second() {
        return second;
    }
    public bool IsZero() {
        return First().bwml();
    }
    /// <summary>
    /// Each coordinate is resolved on its own through bwmr with the same options, and
    /// PolygonGeometry2.CreateVector then combines the two results.
    /// </summary>
    public System.Numerics.Vector2 Resolve(PageLayoutOptions options) {
        return PolygonGeometry2.CreateVector(First().bwmr(options), Second().bwmr(options));
    }
    public override int GetHashCode() {
        return HashCombiner.Of<int, int>(First().GetHashCode(), Second().GetHashCode());
    }
    public bool Equals(SizePair other) {
        if (First().Equals(other.First())) {
            return Second().Equals(other.Second());
        }
        return false;
    }
    public override bool Equals(object obj) {
        if (obj is SizePair) {
            SizePair other = (SizePair)obj;
            return Equals(other);
        }
        return false;
    }
    public override string ToString() {
        return ToString((string)null, (System.IFormatProvider)null);
    }
    /// <summary>
    /// Both coordinates are formatted with the caller's format and provider and placed between
    /// three resource strings that open, separate and close the text; ToString() passes null for
    /// both.
    /// </summary>
    public string ToString(string format, System.IFormatProvider provider) {
        return ResourceStrings.GetString(-1865221118) + First().ToString(format, provider) + ResourceStrings.GetString(-1865244128) + Second().ToString(format, provider) + ResourceStrings.GetString(-1865221033);
    }
    public static bool operator ==(SizePair left, SizePair right) {
        return left.Equals(right);
    }
    public static bool operator !=(SizePair left, SizePair right) {
        return !(left == right);
    }
}
