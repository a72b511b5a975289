/*
 * A read-only window of length elements over a ValueList<T>, beginning at position start of that
 * list. Reads map a slice index to a source index by adding start. Equality and hashing compare
 * element contents through a comparer rather than the identity of the source. Copying, conversion,
 * searching and string building pass the start and length pair to ValueList members. The IList and
 * ICollection mutators throw NotSupportedException, and SliceEnumerator walks the same window by
 * source position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#nullable enable

internal readonly struct Slice2<T> :
    IEquatable<Slice2<T>>, IList<T>, IReadOnlyList<T> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ValueList<T> source;

    /// <summary>
    /// Offset of slice element 0 inside source; all reads and searches add it to slice indices.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int start;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    internal Slice2(ValueList<T> source, int start, int length) {
        this.source = source;
        this.start = start;
        this.length = length;
    }

    public int Count => length;

    internal ValueList<T> GetSource() => source;

    /// <summary>
    /// Index 0 maps to source[start]: with start 3, this[2] reads source[5].
    /// </summary>
    public T this[int index] {
        get => source[start + index];
    }

    /// <summary>
    /// Offset is relative to this slice, not the source: start 3, offset 2, count 4 covers source
    /// positions 5 through 8 over the same source.
    /// </summary>
    public Slice2<T> Subslice(int offset, int count) =>
        new Slice2<T>(source, start + offset, count);

    public override bool Equals(object? obj) =>
        obj is Slice2<T> other && Equals(other);

    public bool Equals(Slice2<T> other) =>
        ContentEquals(other, EqualityComparer<T>.Default);

    /// <summary>
    /// Lengths are compared first, so slices of different sizes are unequal without any element
    /// being compared; two empty slices are equal.
    /// </summary>
    internal bool ContentEquals(Slice2<T> other, IEqualityComparer<T> comparer) {
        if (other.length != length) { return false; }
        for (int i = 0; i < length; i++) {
            if (!comparer.Equals(this[i], other[i])) { return false; }
        }

        return true;
    }

    public override int GetHashCode() => GetHashCodeUsing(EqualityComparer<T>.Default);

    /// <summary>
    /// Empty slices hash to 0, and each element's comparer hash is folded in order, so slices that
    /// ContentEquals reports equal under one comparer get equal hashes from that same comparer.
    /// </summary>
    internal int GetHashCodeUsing(IEqualityComparer<T> comparer) {
        if (length == 0) { return 0; }

        HashCode hash = new HashCode();
        for (int i = 0; i < length; i++) { hash.Add(comparer.GetHashCode(this[i])); }

        return hash.ToHashCode();
    }

    internal void CopyElementsTo(T[] array, int arrayIndex) {
        source.bbqm(start, array, arrayIndex, length);
    }

    internal void CopyElementsTo<TOutput, TContext>(
        TOutput[] array, int arrayIndex, Func<T, TContext, TOutput> converter, TContext context) {
        source.bbqm(start, array, arrayIndex, length, converter, context);
    }

    internal T[] ToArray() {
        return source.bbqn(start, length);
    }

    internal TOutput[] ToArray<TOutput, TContext>(
        Func<T, TContext, TOutput> converter, TContext context) {
        return source.bbqn(start, length, converter, context);
    }

    internal bool Exists(Predicate<T> match) {
        return source.bbqp(start, length, match);
    }

    internal static string AsString(Slice2<char> slice) =>
        ValueList<char>.bbqq(slice.source, slice.start, slice.length);

    public SliceEnumerator GetSliceEnumerator() => new SliceEnumerator(this);

    #region IList<T>, IReadOnlyList<T>

    /// <summary>
    /// Reported as read-only to match the mutators below, which all throw NotSupportedException.
    /// </summary>
    bool ICollection<T>.IsReadOnly => true;

    T IList<T>.this[int index] {
        get => this[index];
        set => throw new NotSupportedException();
    }

    void IList<T>.Insert(int index, T item) => throw new NotSupportedException();

    void IList<T>.RemoveAt(int index) => throw new NotSupportedException();

    int IList<T>.IndexOf(T item) {
        // Array.IndexOf returns an index into the backing array, not into the slice, so it is
        // shifted back by start. -1 is returned when the item is not found.
        int index = Array.IndexOf(source.bbpz(), item, start, length);
        return index >= 0 ? index - start : -1;
    }

    void ICollection<T>.Add(T item) => throw new NotSupportedException();

    bool ICollection<T>.Remove(T item) => throw new NotSupportedException();

    void ICollection<T>.Clear() => throw new NotSupportedException();

    bool ICollection<T>.Contains(T item) {
        // Searches only positions start through start + length - 1 of the backing array, so
        // matches outside the window are not found.
        return Array.IndexOf(source.bbpz(), item, start, length) >= 0;
    }

    void ICollection<T>.CopyTo(T[] array, int arrayIndex) {
        // Copies straight from the backing array beginning at start, with length elements written
        // from arrayIndex onward.
        Array.Copy(source.bbpz(), start, array, arrayIndex, length);
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator() =>
        GetSliceEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetSliceEnumerator();

    #endregion

    /// <summary>
    /// A struct with its own position, so each copy of an enumerator advances independently.
    /// </summary>
    public struct SliceEnumerator : IEnumerator<T> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ValueList<T> source;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T current;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;

        internal SliceEnumerator(Slice2<T> slice) {
            source = slice.source;
            start = slice.start;
            // End is exclusive: start 3 and length 4 give end 7, visiting positions 3 through 6.
            end = slice.start + slice.length;
            current = default!;
            position = start;
        }

        public T Current => current;

        /// <summary>
        /// Current is set before position advances, so after the last element position equals end;
        /// the next call clears current to default and returns false.
        /// </summary>
        public bool MoveNext() {
            if (position >= end) {
                current = default!;
                return false;
            }

            current = source[position];
            position++;
            return true;
        }

        #region IEnumerator<T>

        object? IEnumerator.Current => current;

        /// <summary>
        /// Returns to the first position of the window and clears current, so the next MoveNext
        /// yields the first element again.
        /// </summary>
        void IEnumerator.Reset() {
            current = default!;
            position = start;
        }

        void IDisposable.Dispose() { }

        #endregion
    }
}
