/*
 * Holds the Element5 items of a Container and links each item back to it: adding calls alga(this)
 * on the item, removing calls alga(null). Contains compares the item's alfp() with this
 * collection. For a CultureKey it builds and caches ushort start/end pairs covering runs of
 * consecutive items whose alfq() key passes Element5.algd. FindElement then scans those runs for
 * the first item whose alfz accepts an index. Every insert, removal, clear or key-changing
 * replacement drops both caches, and writes need a non-null document whose bfiu() check passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Unsafe = System.Runtime.CompilerServices.Unsafe;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<Element5>))]
internal sealed class ElementCollection2 : IList<Element5>, IList
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Container document;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<Element5> items;

    /// <summary>
    /// Built on the first keyed lookup, with one entry per distinct non-null item key; it is null
    /// until then and after any change.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<CultureKey, ushort[]> rangesByKey;

    /// <summary>
    /// These are the ranges built with a null key, used when the given key is null or no candidate
    /// key has an entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort[] defaultRanges;

    internal ElementCollection2(Container a, List<Element5> b)
    {
        document = a;
        items = b;
        for (int i = 0; i < items.Count; i++)
            items[i].alga(this);
    }

    /// <summary>
    /// With no document, Empty reports read-only and every write throws NotSupportedException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ElementCollection2 Empty =
        new ElementCollection2(null, new List<Element5>(0));

    public bool IsReadOnly
    {
        get
        {
            if (this.document != null)
                return this.document.bfit().vws();

            return true;
        }
    }

    public int Count => this.items.Count;

    public Element5 this[int index]
    {
        get => this.items[index];
        set
        {
            EnsureWritable();
            ValidateElement(value);

            var oldElement = this.items[index];
            oldElement.alga(null);
            this.items[index] = value;
            value.alga(this);

            // Ranges depend only on each item's alfq() key, so a replacement with the same key
            // object keeps the caches.
            if (!ReferenceEquals(value.alfq(),
                oldElement.alfq()))
            {
                InvalidateCache();
            }
        }
    }

    // Only need to check having same this.
    public bool Contains(Element5 item)
    {
        // ValidateElement admits only items whose alfp() is null, and Insert and the setter then
        // call alga(this), so no search of the list is done here.
        return ReferenceEquals(item?.alfp(), this);
    }

    public int IndexOf(Element5 item)
    {
        if (!this.Contains(item)) return -1;

        return this.items.IndexOf(item);
    }

    public void Insert(int index, Element5 item)
    {
        EnsureWritable();
        ValidateElement(item);

        // This keeps at most 65534 items, so every index and range end fits the ushort arrays.
        // With 65534 items already, the sum reaches 65535 and the insert throws.
        if (items.Count + 1 >= 65535)
            throw new InvalidOperationException(StringTable.bvwc(-1061017762));

        items.Insert(index, item);
        item.alga(this);

        InvalidateCache();
    }

    public void Add(Element5 item) => this.Insert(this.Count, item);

    public void RemoveAt(int index)
    {
        EnsureWritable();

        items[index].alga(null);
        items.RemoveAt(index);

        InvalidateCache();
    }

    public bool Remove(Element5 item)
    {
        int index = this.IndexOf(item);
        if (index >= 0)
        {
            this.RemoveAt(index);
            return true;
        }

        return false;
    }

    public void Clear()
    {
        EnsureWritable();

        for (int i = 0; i < items.Count; i++)
            items[i].alga(null);
        items.Clear();

        InvalidateCache();
    }

    public void CopyTo(Element5[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<Element5> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    internal void InvalidateCache()
    {
        this.rangesByKey = null;
        this.defaultRanges = null;
    }

    internal ushort[] GetRanges(CultureKey a)
    {
        if (a != null)
        {
            if (rangesByKey == null)
            {
                rangesByKey = BuildRanges(
                    items);
            }

            // Candidate keys are tried in the order amck().amdg() yields them. One with an empty
            // amcj() ends the search and falls through to the default ranges, and the finally
            // block disposes the enumerator even on an early return.
            var keys = a.amck().amdg();
            try
            {
                while (keys.MoveNext())
                {
                    var p = keys.Current;
                    if (p.amcj().Length == 0) break;

                    if (rangesByKey.TryGetValue(p, out ushort[] value))
                        return value;
                }
            }
            finally
            {
                keys.Dispose();
            }
        }

        if (defaultRanges == null)
        {
            defaultRanges = BuildRanges(
                items, null);
        }

        return defaultRanges;
    }

    internal Element5 FindElement(ushort[] ranges, int index)
    {
        // Even slots hold inclusive starts and odd slots exclusive ends. The result is null when
        // no item in any run accepts the index.
        for (int i = 0; i < ranges.Length; i += 2)
        {
            var startIndex = ranges[i];
            var endIndex = ranges[i + 1];

            for (int j = startIndex; j < endIndex; j++)
            {
                var element = items[j];

                if (element.alfz(index))
                    return element;
            }
        }

        return null;
    }

    private static ushort[] BuildRanges(List<Element5> a,
        CultureKey b)
    {
        // For example, if algd accepts the keys of items 0, 1 and 3 but not 2, the result is 0, 2,
        // 3, 4. A run ends with i on a non-matching item, so the outer i++ skipping it misses
        // nothing.
        var ranges = new List<ushort>(6);

        for (int i = 0; i < a.Count; i++)
        {
            if (Element5.algd(a[i].alfq(), b))
            {
                ranges.Add((ushort)i);
                i++;

                for (; i < a.Count && Element5.algd(
                    a[i].alfq(), b); i++) { }

                ranges.Add((ushort)i);
            }
        }

        return ranges.ToArray();
    }

    private static Dictionary<CultureKey, ushort[]> BuildRanges(List<Element5> a)
    {
        var result = new Dictionary<CultureKey, ushort[]>();

        for (int i = 0; i < a.Count; i++)
        {
            var key = a[i].alfq();
            // Each distinct key gets one array, built when the key is first met.
            if (key != null && !result.ContainsKey(key))
                result.Add(key, BuildRanges(a, key));
        }

        return result;
    }

    internal void EnsureWritable()
    {
        if (document == null)
            throw new NotSupportedException(StringTable.bvwc(-1061019092));

        document.bfiu();
    }

    internal static void ValidateElement(Element5 a)
    {
        // An item must be non-null, have a non-empty alfu() and have no owner yet (alfp() null);
        // the bare ArgumentException covers the last case.
        Guard2.NotNull(a, StringTable.bvwc(-1060739002));

        if (string.IsNullOrEmpty(a.alfu()))
            throw new ArgumentException(StringTable.bvwc(-1061013372));

        if (a.alfp() != null)
            throw new ArgumentException();
    }

    // IList

    bool ICollection.IsSynchronized => false;

    bool IList.IsFixedSize => IsReadOnly;

    object ICollection.SyncRoot => null;

    object IList.this[int index]
    {
        get => this[index];
        set => this[index] = (Element5)value;
    }

    bool IList.Contains(object value)
    {
        if (!(value is Element5 element)) return false;

        return Contains(element);
    }

    int IList.IndexOf(object value)
    {
        if (!(value is Element5 element)) return -1;

        return IndexOf(element);
    }

    void IList.Insert(int index, object value)
    {
        Insert(index, (Element5)value);
    }

    int IList.Add(object value)
    {
        Add((Element5)value);
        // Add always appends, so the new item sits at Count - 1.
        return this.Count - 1;
    }

    void IList.Remove(object value)
    {
        Remove((Element5)value);
    }

    void ICollection.CopyTo(Array array, int index)
    {
        ((ICollection)items).CopyTo(array, index);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
