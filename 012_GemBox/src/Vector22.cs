/// <summary>
/// A point with double X and Y and a long Z that is carried along but never scaled, negated or
/// compared. Equality treats X and Y as equal when their difference is near zero according to
/// GeometryUtils, and ignores Z.
/// </summary>
internal struct Vector22 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double X;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double Y;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public long Z;
    public Vector22(Vector22 other) {
        X = other.X;
        Y = other.Y;
        Z = other.Z;
    }
    public Vector22(NodeValue point) {
        X = point.X;
        Y = point.Y;
        Z = point.Z;
    }
    /// <summary>
    /// Only X and Y are scaled: point (2, 3, 7) with scale 10 becomes (20, 30, 7).
    /// </summary>
    public Vector22(NodeValue point, double scale) {
        X = point.X * scale;
        Y = point.Y * scale;
        Z = point.Z;
    }
    public Vector22(Vector22 other, double scale) {
        X = other.X * scale;
        Y = other.Y * scale;
        Z = other.Z;
    }
    public Vector22(long x, long y, long z = 0L) {
        X = x;
        Y = y;
        Z = z;
    }
    public Vector22(double x, double y, long z = 0L) {
        X = x;
        Y = y;
        Z = z;
    }
    public string Format(int decimals) {
        string format = $"{StringResources.GetString(1104334568)}{decimals}{StringResources.GetString(1104334365)}{decimals}{StringResources.GetString(1104334336)}";
        return string.Format(format, X, Y, Z);
    }
    /// <summary>
    /// (1, 2, 5) and (1, 2, 9) compare equal, because Z is not checked.
    /// </summary>
    public static bool operator ==(Vector22 left, Vector22 right) {
        return GeometryUtils.IsNearZero(left.X - right.X) && GeometryUtils.IsNearZero(left.Y - right.Y);
    }
    public static bool operator !=(Vector22 left, Vector22 right) {
        return !GeometryUtils.IsNearZero(left.X - right.X) || !GeometryUtils.IsNearZero(left.Y - right.Y);
    }
    public override readonly bool Equals(object obj) {
        if (obj is Vector22 other) {
            return this == other;
        }
        return false;
    }
    /// <summary>
    /// Flips X and Y in place; Z keeps its sign.
    /// </summary>
    public void Negate() {
        X = -X;
        Y = -Y;
    }
    /// <summary>
    /// Hashes X and Y only, matching equality in ignoring Z.
    /// </summary>
    public override readonly int GetHashCode() {
        return System.HashCode.Combine(X.GetHashCode(), Y.GetHashCode());
    }
}
