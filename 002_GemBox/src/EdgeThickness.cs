/// <summary>
/// A four-sided thickness (left, top, right, bottom) that uses NaN as an unset marker and offers
/// range checks, value equality, culture-aware text and implicit conversion to and from
/// System.Windows.Thickness. Because it is a mutable struct, a setter changes only the copy it is
/// called on. A value taken from a property or a collection must be written back after SetLeft and
/// the like. The operators return new values rather than mutating.
/// </summary>
internal struct EdgeThickness : System.IEquatable<EdgeThickness>, System.IFormattable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double left;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double top;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double right;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double bottom;
    public EdgeThickness(double uniform) {
        bottom = uniform;
        right = uniform;
        top = uniform;
        left = uniform;
    }
    public EdgeThickness(double left, double top, double right, double bottom) {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
    /// <summary>
    /// Every side is NaN, so HasNaN is true. Because NaN never equals itself, Equals and == report
    /// such a value unequal even to itself.
    /// </summary>
    public static EdgeThickness CreateNaN() {
        return new EdgeThickness(double.NaN);
    }
    public readonly double GetLeft() {
        return left;
    }
    public void SetLeft(double value) {
        left = value;
    }
    public readonly double GetTop() {
        return top;
    }
    public void SetTop(double value) {
        top = value;
    }
    public readonly double GetRight() {
        return right;
    }
    public void SetRight(double value) {
        right = value;
    }
    public readonly double GetBottom() {
        return bottom;
    }
    public void SetBottom(double value) {
        bottom = value;
    }
    public bool HasNaN() {
        return double.IsNaN(GetLeft()) || double.IsNaN(GetTop()) || double.IsNaN(GetRight()) || double.IsNaN(GetBottom());
    }
    /// <summary>
    /// Negative sides count as 0 before each axis is summed. Left 0.6 with right 0.4 reaches 1 and
    /// returns true. Left -0.5 with right 0.9 counts as 0.9 and returns false, unless top and
    /// bottom together reach 1.
    /// </summary>
    public bool ExceedsUnitPadding() {
        return System.Math.Max(GetLeft(), 0d) + System.Math.Max(GetRight(), 0d) >= 1d || System.Math.Max(GetTop(), 0d) + System.Math.Max(GetBottom(), 0d) >= 1d;
    }
    public bool HasNegative() {
        return GetLeft() < 0d || GetRight() < 0d || GetTop() < 0d || GetBottom() < 0d;
    }
    /// <summary>
    /// Adds the four side hashes in the same order as GetHashCode, so a containing type can fold
    /// this value into its own hash.
    /// </summary>
    internal void AddToHashCode(ref System.HashCode hashCode) {
        hashCode.Add(GetLeft().GetHashCode());
        hashCode.Add(GetTop().GetHashCode());
        hashCode.Add(GetRight().GetHashCode());
        hashCode.Add(GetBottom().GetHashCode());
    }
    public override int GetHashCode() {
        return System.HashCode.Combine(GetLeft().GetHashCode(), GetTop().GetHashCode(), GetRight().GetHashCode(), GetBottom().GetHashCode());
    }
    public bool Equals(EdgeThickness other) {
        return GetLeft() == other.GetLeft() && GetTop() == other.GetTop() && GetRight() == other.GetRight() && GetBottom() == other.GetBottom();
    }
    public override bool Equals(object obj) {
        if (obj is EdgeThickness) {
            EdgeThickness other = (EdgeThickness)obj;
            return Equals(other);
        }
        return false;
    }
    public override string ToString() {
        return ToString(null, null);
    }
    public string ToString(string format, System.IFormatProvider formatProvider) {
        // The separator between sides is the provider's list separator followed by a resource
        // string, and the whole text is wrapped in resource-string delimiters. Format and provider
        // apply to each side's number.
        string separator = string.Concat(TextUtilities.GetListSeparator(formatProvider).ToString(), ResourceStrings.ResolveString(1898437289));
        return ResourceStrings.ResolveString(1898434001) + GetLeft().ToString(format, formatProvider) + separator + GetTop().ToString(format, formatProvider) + separator + GetRight().ToString(format, formatProvider) + separator + GetBottom().ToString(format, formatProvider) + ResourceStrings.ResolveString(1898434009);
    }
    public static bool operator ==(EdgeThickness left, EdgeThickness right) {
        return left.Equals(right);
    }
    public static bool operator !=(EdgeThickness left, EdgeThickness right) {
        return !(left == right);
    }
    public static EdgeThickness operator -(EdgeThickness value) {
        return new EdgeThickness(-value.GetLeft(), -value.GetTop(), -value.GetRight(), -value.GetBottom());
    }
    /// <summary>
    /// Scales every side, so (1, 2, 3, 4) * 2 is (2, 4, 6, 8). Unary minus flips each sign in the
    /// same way.
    /// </summary>
    public static EdgeThickness operator *(EdgeThickness value, double factor) {
        return new EdgeThickness(value.GetLeft() * factor, value.GetTop() * factor, value.GetRight() * factor, value.GetBottom() * factor);
    }
    public static implicit operator System.Windows.Thickness(EdgeThickness value) {
        return new System.Windows.Thickness(value.GetLeft(), value.GetTop(), value.GetRight(), value.GetBottom());
    }
    public static implicit operator EdgeThickness(System.Windows.Thickness value) {
        return new EdgeThickness(value.Left, value.Top, value.Right, value.Bottom);
    }
}
