/// <summary>
/// Flags packed as a count in the low byte and a letter in the next byte, e.g. 2 with 'A' packs to
/// 0x4102.
/// </summary>
internal static class PackedValueExtensions {
    public static bool HasValue(this AccessFlags value) {
        return (int)value != 0;
    }
    public static int LowByte(this AccessFlags value) {
        return (byte)(int)value;
    }
    /// <summary>
    /// Only bits 8 to 15 are kept; anything above is dropped.
    /// </summary>
    public static char HighChar(this AccessFlags value) {
        return (char)(byte)((int)value >> 8);
    }
    public static bool IsTypeA(this AccessFlags value) {
        return HighChar(value) == 'A';
    }
    public static bool IsOne(this AccessFlags value) {
        return LowByte(value) == 1;
    }
    /// <summary>
    /// True for a count above one with letter 'A', e.g. 0x4102 but not 0x4101.
    /// </summary>
    public static bool IsMultipleA(this AccessFlags value) {
        return LowByte(value) > 1 && HighChar(value) == 'A';
    }
    /// <summary>
    /// A zero value has no parts; otherwise the count becomes decimal text and the letter a
    /// one-char string.
    /// </summary>
    public static bool TryGetParts(this AccessFlags value, out string number, out string letter) {
        if (HasValue(value)) {
            number = LowByte(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            letter = HighChar(value).ToString();
            return true;
        }
        number = null;
        letter = null;
        return false;
    }
    /// <summary>
    /// Accepts only a single digit 1 to 9 and a single character at or above 'A', so "10" or "0"
    /// fail. Null arguments throw rather than returning false.
    /// </summary>
    public static bool TryParse(string number, string letter, out AccessFlags value) {
        if (number.Length == 1 && letter.Length == 1) {
            int digit = number[0] - '0';
            int character = letter[0];
            if (digit >= 1 && character >= 'A') {
                // A character above 0xFF shifts past bit 15 and would not read back through
                // HighChar.
                value = (AccessFlags)(character << 8 | digit);
                return true;
            }
        }
        value = AccessFlags.None;
        return false;
    }
}

/// <summary>
/// Bit buffer of rows by columns; subclasses free their storage in Release, which Dispose calls at
/// most once.
/// </summary>
internal abstract class BitPlane : System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int rows;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int columns;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int byteCount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly NumericMode options;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly MemoryPool pool;
    protected abstract void Release(bool disposing);
    protected BitPlane(MemoryPool memoryPool, int rowCount, int columnCount, NumericMode mode = NumericMode.None) {
        pool = memoryPool;
        rows = rowCount;
        columns = columnCount;
        options = mode;
        // Rounds the bit total up to whole bytes, e.g. 3 by 5 is 15 bits and needs 2 bytes. The
        // product can overflow for very large dimensions.
        byteCount = (rowCount * columnCount + 7) / 8;
    }
    public int Rows() {
        return rows;
    }
    public int Columns() {
        return columns;
    }
    public int ByteCount() {
        return byteCount;
    }
    public NumericMode Options() {
        return options;
    }
    protected MemoryPool GetBuffer() {
        return pool;
    }
    public void Dispose() {
        if (disposed) {
            return;
        }
        disposed = true;
        Release(true);
    }
}

/// <summary>
/// Nodes kept in insertion order in a list; the companion set is exposed separately and is not
/// updated by the indexer here.
/// </summary>
internal abstract class NodeCollection : INode, System.Collections.Generic.IEnumerable<INode>, System.Collections.IEnumerable {
    public abstract INode CreateNode();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<INode> items = new System.Collections.Generic.List<INode>();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.HashSet<INode> itemSet = new System.Collections.Generic.HashSet<INode>();
    protected NodeCollection() {
    }
    protected System.Collections.Generic.List<INode> GetItems() {
        return items;
    }
    public System.Collections.Generic.HashSet<INode> ItemSet() {
        return itemSet;
    }
    public virtual bool IsReadOnly() {
        return false;
    }
    public int Count() {
        return GetItems().Count;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public INode this[int index] {
        get {
            return GetItems()[index];
        }
        set {
            GetItems()[index] = value;
        }
    }
    /// <summary>
    /// Visits each child recursively; changing the list during the walk makes the enumerator throw.
    /// </summary>
    public virtual void VisitChildren() {
        foreach (INode child in this) {
            child.VisitChildren();
        }
    }
    public System.Collections.Generic.IEnumerator<INode> GetEnumerator() {
        return GetItems().GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}

internal readonly struct OptionalRange {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort code;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<double> minimum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<double> maximum;
    public OptionalRange(ushort code, System.Nullable<double> minimum, System.Nullable<double> maximum) {
        this.code = code;
        this.minimum = minimum;
        this.maximum = maximum;
    }
    public ushort Code() {
        return code;
    }
    public System.Nullable<double> Minimum() {
        return minimum;
    }
    public System.Nullable<double> Maximum() {
        return maximum;
    }
}

internal static class BoundsCalculator {
    /// <summary>
    /// For an empty list the result is built from the untouched extremes, minimum int.MaxValue and
    /// maximum int.MinValue, giving an inverted rectangle.
    /// </summary>
    public static IntRect ComputeBounds(this System.Collections.Generic.IReadOnlyList<IntPoint> points) {
        int minX = int.MaxValue;
        int maxX = int.MinValue;
        int minY = int.MaxValue;
        int maxY = int.MinValue;
        foreach (IntPoint point in points) {
            if (minX > point.GetHorizontal()) {
                minX = point.GetHorizontal();
            }
            if (maxX < point.GetHorizontal()) {
                maxX = point.GetHorizontal();
            }
            if (minY > point.GetVertical()) {
                minY = point.GetVertical();
            }
            if (maxY < point.GetVertical()) {
                maxY = point.GetVertical();
            }
        }
        return IntRect.Create(minX, minY, maxX, maxY);
    }
}
