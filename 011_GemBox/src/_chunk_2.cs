
/// <summary>
/// Gathers three independent helpers. BitPlane is a disposable base that records a grid's rows,
/// columns, numeric mode and memory pool, and it derives how many bytes the grid needs at one bit
/// per cell. Subclasses free their resources in Release. NodeCollection is an abstract node that
/// keeps its children in an ordered list, exposes them by index and enumeration, and visits them
/// recursively. BoundsCalculator finds the smallest axis-aligned rectangle around a list of integer
/// points in one pass.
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
        // Rounds up to whole bytes at one bit per cell, so 3 rows by 5 columns is 15 bits and (15
        // + 7) / 8 gives 2 bytes.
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
    /// <summary>
    /// The flag makes Dispose idempotent, so Release runs once with true however often Dispose is
    /// called. The flag is set before Release, so a throwing Release is not retried.
    /// </summary>
    public void Dispose() {
        if (disposed) {
            return;
        }
        disposed = true;
        Release(true);
    }
}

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
    /// Walks depth-first, so each child finishes its own VisitChildren before the next sibling is
    /// reached. Changing the list during the walk makes the list enumerator throw.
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

internal static class BoundsCalculator {
    /// <summary>
    /// Starts with inverted extremes so the first point sets all four, and for (2, 7) and (5, 1)
    /// the result is Create(2, 1, 5, 7). An empty list leaves the extremes untouched, giving
    /// minimums of int.MaxValue and maximums of int.MinValue.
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
