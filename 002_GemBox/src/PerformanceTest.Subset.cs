/// <summary>
/// A list-like buffer over an array whose first count slots are live, starting with room for 32.
/// Inserts and appends grow the array through EnsureCapacity. Slice, AsSlice, SplitBy and the
/// insert methods return ReadOnlyBuffer views built on the array held at that moment. Clear and
/// RemoveRange only lower count, so slots beyond it can keep old values until SetCount or a
/// clearing insert zeroes them.
/// </summary>
internal sealed class GrowableBuffer<T0> : System.Collections.Generic.IEnumerable<T0>, System.Collections.IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private T0[] items;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int count;

    public GrowableBuffer() {
        items = new T0[32];
    }

    /// <summary>
    /// Returns the backing array itself, which can be longer than count and is replaced whenever
    /// the buffer grows.
    /// </summary>
    public T0[] GetItems() {
        return items;
    }

    public int GetCount() {
        return count;
    }

    public void SetCount(int newCount)
    {
        // Growth inside the current array exposes slots that may hold values left by Clear or
        // RemoveRange, so they are zeroed; after a reallocation the slots past the copied items
        // are already default.
        if (!EnsureCapacity(newCount) && newCount > count) {
            System.Array.Clear(items, count, newCount - count);
        }
        count = newCount;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private bool EnsureCapacity(int capacity)
    {
        if (capacity <= items.Length) {
            return false;
        }
        // Doubles until the array reaches 1048576 slots, then adds 1048576 each time; if that is
        // still short the requested size is used, so 32 slots asked to hold 100 become 100, not
        // 64.
        int num = ((items.Length >= 1048576) ? (items.Length + 1048576) : (items.Length * 2));
        if (num < capacity) {
            num = capacity;
        }
        T0[] array = new T0[num];
        System.Array.Copy(items, 0, array, 0, count);
        items = array;
        return true;
    }

    public void Clear() {
        count = 0;
    }

    public ReadOnlyBuffer<T0> InsertGap(int index, int length, bool clear)
    {
        EnsureCapacity(count + length);
        // Moves the tail right by length to open the gap; without clear the gap keeps whatever was
        // there, possibly copies of the shifted items.
        if (index < count) {
            System.Array.Copy(items, index, items, index + length, count - index);
        }
        count += length;
        if (clear) {
            System.Array.Clear(items, index, length);
        }
        return Slice(index, length);
    }

    public ReadOnlyBuffer<T0> InsertRange(int index, ReadOnlyBuffer<T0> values)
    {
        ReadOnlyBuffer<T0> result = InsertGap(index, values.ahdy(), false);
        System.Array.Copy(values.aheg(), values.aheh(), items, index, values.ahdy());
        return result;
    }

    public ReadOnlyBuffer<T0> AppendGap(int length, bool clear) {
        return InsertGap(count, length, clear);
    }

    public ReadOnlyBuffer<T0> Append(ReadOnlyBuffer<T0> values)
    {
        int num = count;
        EnsureCapacity(count + values.ahdy());
        count += values.ahdy();
        System.Array.Copy(values.aheg(), values.aheh(), items, num, values.ahdy());
        return Slice(num, values.ahdy());
    }

    public void RemoveRange(int index, int length)
    {
        if (index >= count) {
            return;
        }
        // Clamps the range to the end: with count 10, index 7 and length 5, length becomes 3,
        // nothing is shifted and count drops to 7.
        if (index + length >= count) {
            length = count - index;
        }
        if (index + length < count) {
            System.Array.Copy(items, index + length, items, index, count - (index + length));
        }
        count -= length;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ref T0 this[int index] {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get {
            // Bounds are checked against count, not the array length, and the getter returns a
            // reference that callers can assign through.
            if (index < 0 || index >= count) {
                throw new System.ArgumentOutOfRangeException("index");
            }
            return ref items[index];
        }
    }

    public ReadOnlyBuffer<T0> Slice(int start, int length)
    {
        if (start < 0 || start + length > count) {
            throw new System.ArgumentOutOfRangeException($"start({start}) + length({length}) <= count ({count}");
        }
        return new ReadOnlyBuffer<T0>(items, start, length);
    }

    public ReadOnlyBuffer<T0> AsSlice() {
        return Slice(0, count);
    }

    public System.Collections.Generic.IEnumerable<ReadOnlyBuffer<T0>> SplitBy(T0 separator)
    {
        int start = 0;
        for (int i = 0; i < GetCount(); i++) {
            if (items[i].Equals(separator)) {
                // Adjacent separators yield empty slices and a final slice always follows, so [a,
                // sep, sep, b] gives [a], [], [b].
                yield return Slice(start, i - start);
                start = i + 1;
            }
        }
        yield return Slice(start, GetCount() - start);
    }

    public int ReplaceAll(T0 oldValue, T0 newValue)
    {
        int num = 0;
        for (int i = 0; i < GetCount(); i++) {
            if (items[i].Equals(oldValue)) {
                items[i] = newValue;
                num++;
            }
        }
        return num;
    }

    System.Collections.Generic.IEnumerator<T0> System.Collections.Generic.IEnumerable<T0>.GetEnumerator()
    {
        return new ArraySegmentEnumerator<T0>(items, 0, count);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return new ArraySegmentEnumerator<T0>(items, 0, count);
    }
}
