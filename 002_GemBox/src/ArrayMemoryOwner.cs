/// <summary>
/// Wraps an existing array as pinnable memory limited to its first count elements. The array is
/// stored rather than copied, so writes through the span change the caller's array, and the whole
/// array is returned as the object to pin.
/// </summary>
internal sealed class ArrayMemoryOwner<T0> : PinnedMemoryManager<T0> where T0 : struct {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0[] items;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int length;
    public ArrayMemoryOwner(T0[] array, int count) {
        items = array;
        length = count;
    }
    public ArrayMemoryOwner(T0[] array) : this(array, array.Length) {
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public T0[] Items {
        get {
            return items;
        }
    }
    public int Length() {
        return length;
    }
    /// <summary>
    /// Builds the span from index 0 over length elements. For example, an 8-element array made with
    /// count 3 exposes only indices 0 to 2. A count above the array length makes AsSpan throw.
    /// </summary>
    public override System.Span<T0> GetSpan() {
        return System.MemoryExtensions.AsSpan<T0>(Items, 0, Length());
    }
    protected override void Dispose(bool disposing) {
    }
    protected override object GetPinnedObject() {
        return Items;
    }
}
