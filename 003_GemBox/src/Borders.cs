/// <summary>
/// Holds one border edge for each of four sides and exposes them through named getters and setters,
/// a side-keyed indexer and an enumeration of side/edge pairs. The virtual indexer is the single
/// dispatch point: enumeration, Clone and ToString all read or write edges through it, in the order
/// GetSides yields. Subclasses can add sides by overriding both GetSides and the indexer together.
/// Equals and GetHashCode are sealed to object's reference identity, so two instances with
/// identical edges are still unequal.
/// </summary>
internal class Borders : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<BorderSide, BorderEdge>>, System.Collections.IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BorderSide[] DefaultSides = new BorderSide[]{BorderSide.Left, BorderSide.Top, BorderSide.Right, BorderSide.Bottom};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BorderEdge left;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BorderEdge right;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BorderEdge top;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BorderEdge bottom;
    public BorderEdge GetLeft() {
        return left;
    }
    public void SetLeft(BorderEdge value) {
        left = value;
    }
    public BorderEdge GetRight() {
        return right;
    }
    public void SetRight(BorderEdge value) {
        right = value;
    }
    public BorderEdge GetTop() {
        return top;
    }
    public void SetTop(BorderEdge value) {
        top = value;
    }
    public BorderEdge GetBottom() {
        return bottom;
    }
    public void SetBottom(BorderEdge value) {
        bottom = value;
    }
    /// <summary>
    /// Copies exactly the sides the source's GetSides yields, writing each through the indexer of a
    /// fresh instance from the parameterless constructor. A side that the result's indexer does not
    /// handle throws NotSupportedException partway through the copy.
    /// </summary>
    public static TBorders Clone<TBorders>(TBorders source) where TBorders : Borders, new() {
        TBorders result = new TBorders();
        foreach (var item in (Borders)source) {
            ((Borders)result)[item.Key] = item.Value;
        }
        return result;
    }
    /// <summary>
    /// Override point that decides which sides enumeration, Clone and ToString visit.
    /// </summary>
    protected virtual System.Collections.Generic.IEnumerable<BorderSide> GetSides() {
        return DefaultSides;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public virtual BorderEdge this[BorderSide side] {
        get {
            switch (side) {
                case BorderSide.Left:
                    return GetLeft();

                case BorderSide.Right:
                    return GetRight();

                case BorderSide.Top:
                    return GetTop();

                case BorderSide.Bottom:
                    return GetBottom();
            }
            throw new System.NotSupportedException(StringTable.GetLabel(-535806237));
        }
        set {
            switch (side) {
                case BorderSide.Left:
                    SetLeft(value);
                    return;

                case BorderSide.Right:
                    SetRight(value);
                    return;

                case BorderSide.Top:
                    SetTop(value);
                    return;

                case BorderSide.Bottom:
                    SetBottom(value);
                    return;
            }
            throw new System.NotSupportedException(StringTable.GetLabel(-535806237));
        }
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public BorderEdge this[EdgePosition position] {
        get {
            return this[ToSide(position)];
        }
    }
    /// <summary>
    /// Maps each of the four positions to the same-named side; any other value throws
    /// NotSupportedException.
    /// </summary>
    public static BorderSide ToSide(EdgePosition position) {
        switch (position) {
            case EdgePosition.Left:
                return BorderSide.Left;

            case EdgePosition.Right:
                return BorderSide.Right;

            case EdgePosition.Top:
                return BorderSide.Top;

            case EdgePosition.Bottom:
                return BorderSide.Bottom;
        }
        throw new System.NotSupportedException(StringTable.GetLabel(-535806460));
    }
    /// <summary>
    /// Iterator: each edge is read through the indexer when its pair is yielded, so changes made
    /// during iteration show up in later pairs.
    /// </summary>
    public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<BorderSide, BorderEdge>> GetEnumerator() {
        foreach (BorderSide side in GetSides()) {
            yield return new System.Collections.Generic.KeyValuePair<BorderSide, BorderEdge>(side, this[side]);
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
    public sealed override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (var item in this) {
            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535806418), item.Key, item.Value);
        }
        // Drops the last two characters of the built text; the length check keeps an empty
        // enumeration from setting a negative length.
        if (builder.Length >= 2) {
            builder.Length -= 2;
        }
        return builder.ToString();
    }
    public sealed override bool Equals(object obj) {
        return base.Equals(obj);
    }
    public sealed override int GetHashCode() {
        return base.GetHashCode();
    }
}
