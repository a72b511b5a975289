/*
 * A typed list view over a PDF source list. Item reads go through FromNative and writes go through
 * ToNative followed by Prepare. A non-null column descriptor switches every access to the source
 * list's handle-based calls. The non-generic members of the base class cast to T0 and forward to
 * the same virtual hooks, so subclasses override one set of methods for both interfaces.
 * Enumeration captures the collection version and fails if it changes during iteration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Pdf.PdfCollectionDebugView<>))]
internal abstract class PdfCollection<T0> : PdfCollectionBase, IList<T0>, IReadOnlyList<T0> {
    /// <summary>
    /// When null, items are read and written by plain index on the source list; otherwise GetItem,
    /// SetItem and InsertItem receive this handle along with the index.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected readonly ColumnDescriptor nativeHandle;

    private protected abstract T0 FromNative(PdfObject source);
    private protected abstract PdfObject ToNative(T0 source);

    private protected PdfCollection(ColumnDescriptor nativeHandle = null) {
        this.nativeHandle = nativeHandle;
    }

    /// <summary>
    /// Every write and every IndexOf lookup on the source list goes through this, so stored and
    /// searched values are prepared the same way.
    /// </summary>
    private protected PdfObject ConvertItem(T0 value) => ToNative(value).Prepare();

    private protected virtual T0 GetItemAt(int index) => FromNative(nativeHandle == null ? GetSourceList()[index] : GetSourceList().GetItem(index, nativeHandle));

    private protected virtual void SetItemAt(int index, T0 value) {
        var item = ConvertItem(value);
        if (nativeHandle == null) {
            GetSourceList()[index] = item;
        } else {
            GetSourceList().SetItem(index, nativeHandle, item);
        }
    }

    /// <summary>
    /// Appending is an insert at the current count, so subclasses that override InsertItemAt also
    /// change Add.
    /// </summary>
    private protected virtual void AppendItem(T0 item) => InsertItemAt(GetItemCount(), item);

    private protected virtual void InsertItemAt(int index, T0 value) {
        var item = ConvertItem(value);
        if (nativeHandle == null) {
            GetSourceList().Insert(index, item);
        } else {
            GetSourceList().InsertItem(index, nativeHandle, item);
        }
    }

    /// <summary>
    /// When GetSourceList returns null, this falls back to a linear search that compares with the
    /// default equality and reads items through the indexer.
    /// </summary>
    private protected virtual int FindIndex(T0 item) => GetSourceList()?.IndexOf(ConvertItem(item)) ?? SearchIndex(item, EqualityComparer<T0>.Default);

    /// <summary>
    /// Returns the first matching index, or -1 when nothing matches or the collection is empty.
    /// </summary>
    private int SearchIndex(T0 o, EqualityComparer<T0> comparer) {
        for (int i = 0, count = Count; i < count; i++) {
            if (comparer.Equals(o, this[i])) {
                return i;
            }
        }
        return -1;
    }

    private protected virtual bool ContainsItem(T0 item) => FindIndex(item) >= 0;

    /// <summary>
    /// Items are converted one by one into consecutive slots; for example, arrayIndex 2 with three
    /// items fills slots 2, 3 and 4.
    /// </summary>
    private protected virtual void CopyItemsTo(T0[] array, int arrayIndex) {
        ValidateCopyTarget(array, arrayIndex, Count);

        for (int item = 0, count = Count; item < count; item++) {
            array[arrayIndex + item] = GetItemAt(item);
        }
    }

    private protected virtual IEnumerator<T0> GetItemEnumerator() => new Enumerator2(this);

    #region instance properties

    public T0 this[int index] { get => this.GetItemAt(index); set => this.SetItemAt(index, value); }
    #endregion

    #region instance methods

    public void Add(T0 item) => this.AppendItem(item);

    public void Insert(int index, T0 value) => this.InsertItemAt(index, value);

    /// <summary>
    /// Only the first match is removed; later duplicates stay in place.
    /// </summary>
    private protected virtual bool RemoveItem(T0 item) {
        int index = this.FindIndex(item);
        if (index >= 0) {
            this.RemoveAtIndex(index);
            return true;
        }
        return false;
    }

    public bool Remove(T0 item) => this.RemoveItem(item);

    public int IndexOf(T0 item) => this.FindIndex(item);

    public bool Contains(T0 item) => this.ContainsItem(item);

    public void CopyTo(T0[] array, int arrayIndex) => this.CopyItemsTo(array, arrayIndex);

    public Enumerator2 GetStructEnumerator() => new Enumerator2(this);

    private protected sealed override object GetObjectAt(int index) => this.GetItemAt(index);

    private protected sealed override void SetObjectAt(int index, object item) => this.SetItemAt(index, (T0)item);

    /// <summary>
    /// Returns count minus one after the append, the new item's index, as IList.Add expects.
    /// </summary>
    private protected sealed override int AddObject(object item) {
        this.AppendItem((T0)item);
        return GetItemCount() - 1;
    }

    /// <summary>
    /// Each of these object overloads casts to T0, so an argument of another type makes the cast
    /// throw before anything is changed.
    /// </summary>
    private protected sealed override void InsertObject(int index, object value) => this.InsertItemAt(index, (T0)value);

    private protected sealed override void RemoveObject(object item) => this.RemoveItem((T0)item);

    private protected sealed override int IndexOfObject(object item) => this.FindIndex((T0)item);

    private protected sealed override bool ContainsObject(object item) => this.ContainsItem((T0)item);

    private protected sealed override void CopyToArray(Array array, int arrayIndex) {
        ValidateCopyTarget(array, arrayIndex, Count);

        for (int item = 0, count = Count; item < count; item++) {
            array.SetValue(GetItemAt(item), arrayIndex + item);
        }
    }

    private protected sealed override IEnumerator GetObjectEnumerator() => this.GetItemEnumerator();

    bool ICollection<T0>.IsReadOnly => GetIsReadOnly();

    IEnumerator<T0> IEnumerable<T0>.GetEnumerator() => this.GetItemEnumerator();
    #endregion

    /// <summary>
    /// Iterates by index and re-reads each item through GetItemAt, so each MoveNext converts that
    /// item from its native form again.
    /// </summary>
    public struct Enumerator2 : IEnumerator<T0> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfCollection<T0> collection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T0 current;

        internal Enumerator2(PdfCollection<T0> collection) {
            this.collection = collection;
            this.version = collection.GetVersion();
            this.index = 0;
            this.current = default(T0);
        }

        public T0 Current => current;

        public bool MoveNext() {
            var list = collection;
            // Casting to uint folds the negative check into the upper-bound test; a changed
            // version goes to MoveNextRare, which throws.
            if (version == list.GetVersion() && (uint)index < (uint)list.Count) {
                current = list.GetItemAt(index);
                index++;
                return true;
            }
            return MoveNextRare();
        }

        private bool MoveNextRare() {
            if (version != collection.GetVersion()) {
                throw new InvalidOperationException(StringLookup.Get(-1326244902));
            }
            // Count + 1 marks the end; IEnumerator.Current uses that value to detect reads past
            // the last item.
            index = collection.Count + 1;
            current = default(T0);
            return false;
        }

        public void Dispose() {
        }

        object IEnumerator.Current {
            get {
                // Index 0 means MoveNext has not yet been called; the typed Current skips this
                // check and returns default instead.
                if (index == 0 || index == collection.Count + 1) {
                    throw new InvalidOperationException(StringLookup.Get(-1326245370));
                }
                return Current;
            }
        }

        /// <summary>
        /// Reset is allowed only while the version is unchanged, and it returns to the before-first
        /// state.
        /// </summary>
        void IEnumerator.Reset() {
            if (version != collection.GetVersion()) {
                throw new InvalidOperationException(StringLookup.Get(-1326244902));
            }
            index = 0;
            current = default(T0);
        }
    }
}
