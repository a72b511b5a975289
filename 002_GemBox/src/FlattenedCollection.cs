/*
 * Presents the items of a sequence of groups as one read-only collection, with GetEnumerator
 * walking each group in order and yielding what the selector returns for it. Nothing is cached, so
 * Count, Contains and CopyTo enumerate again on every call and see the groups' current contents.
 * The mutating ICollection members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Drawing.Text;

[DebuggerTypeProxy(typeof(TypefaceCollectionDebugView<,>))]
internal readonly struct FlattenedCollection<TGroup, TItem> : ICollection<TItem> where TGroup : IFormatState where TItem : Element2, IEquatable<TItem>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly IEnumerable<TGroup> groups;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Func<TGroup, IEnumerable<TItem>> selector;

    internal FlattenedCollection(IEnumerable<TGroup> pdfFontFamilies, Func<TGroup, IEnumerable<TItem>> typefaces)
    {
        groups = pdfFontFamilies;
        selector = typefaces;
    }

    public bool IsReadOnly => true;

    /// <summary>
    /// Counting is linear: it walks every group and item each time.
    /// </summary>
    public int Count
    {
        get
        {
            int num = 0;
            using var enumerator = GetEnumerator();

            while (enumerator.MoveNext())
                num++;

            return num;
        }
    }

    public IEnumerator<TItem> GetEnumerator()
    {
        foreach (var group in groups)
        {
            foreach (var item in selector(group))
            {
                yield return item;
            }
        }
    }

    public bool Contains(TItem item)
    {
        foreach (var element in this)
        {
            // Uses the element's IEquatable<TItem>.Equals, and the first equal item ends the
            // search.
            if (element.Equals(item))
                return true;
        }

        return false;
    }

    public void CopyTo(TItem[] array, int arrayIndex)
    {
        Guard.ThrowIfNull(array, ResourceStrings.ResolveString(1898331848));

        if (array.Rank != 1)
            throw new ArgumentException(ResourceStrings.ResolveString(1898200819));

        // The start index must lie inside the array and leave room for Count items, and an empty
        // collection with arrayIndex equal to the array length is still rejected. For example,
        // with Count 3 and length 5, index 2 passes and index 3 throws.
        if (arrayIndex < 0 || arrayIndex >= array.Length || (arrayIndex + Count) > array.Length)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898200842));

        foreach (var element in this)
        {
            array[arrayIndex++] = element;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void ICollection<TItem>.Add(TItem item)
    {
        throw new NotSupportedException();
    }

    bool ICollection<TItem>.Remove(TItem item)
    {
        throw new NotSupportedException();
    }

    void ICollection<TItem>.Clear()
    {
        throw new NotSupportedException();
    }
}
