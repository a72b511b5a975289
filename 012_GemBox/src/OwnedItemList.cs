/*
 * Holds the FontSource items of one FontFace and keeps each item's family set to that owner while
 * it is in the list. Changes pass through CheckWritable and ValidateItem, which reject null items,
 * items already in a family and duplicate keys. When the owner reports read-only, lookups use
 * binary search by FaceProperties key; otherwise they scan. GetDefaultItem and FindMatch rely on
 * SelectBest, and every attach or detach clears the cached default item.
 */
using GemBox.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(CollectionDebugView<FontSource>))]
internal sealed class OwnedItemList : IList<FontSource>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FontFace owner;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly IList<FontSource> items;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    FontSource defaultItem;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    FontSource fallbackItem;
    internal OwnedItemList(FontFace owner, IList<FontSource> items)
    {
        this.owner = owner;
        this.items = items;
        // The given list is kept, not copied, so changes made here show up in the caller's list.
        for (int i = 0; i < this.items.Count; i++) this.items[i].AssignFamily(this.owner);
    }
    public bool IsReadOnly
    {
        get
        {
            return owner.pcp().acgj();
        }
    }
    public int Count
    {
        get
        {
            return items.Count;
        }
    }
    public FontSource this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            CheckWritable();
            // The replaced slot's index is passed so that its own key does not count as a
            // duplicate.
            ValidateItem(value, index);
            DetachItem(items[index]);
            items[index] = value;
            AttachItem(value);
        }
    }
    public bool Contains(FontSource item)
    {
        // Membership is checked through the item's family, so no scan of the list is done.
        return item?.GetFamily() == owner;
    }
    public int IndexOf(FontSource item)
    {
        if (!Contains(item)) return -1;
        return IndexOfKey(item.__n0618377ecea7c97cc278e372());
    }
    public void Insert(int index, FontSource item)
    {
        CheckWritable();
        ValidateItem(item, -1);
        items.Insert(index, item);
        AttachItem(item);
    }
    public void Add(FontSource item)
    {
        // Add reuses Insert, so it gets the same checks and attaching.
        Insert(Count, item);
    }
    public void RemoveAt(int index)
    {
        CheckWritable();
        DetachItem(items[index]);
        items.RemoveAt(index);
    }
    public bool Remove(FontSource item)
    {
        int index = IndexOf(item);
        if (index >= 0)
        {
            RemoveAt(index);
            return true;
        }
        return false;
    }
    public void Clear()
    {
        CheckWritable();
        // Each item is detached before clearing so none still points at the owner.
        for (int i = 0; i < items.Count; i++) DetachItem(items[i]);
        items.Clear();
    }
    public void CopyTo(FontSource[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }
    public IEnumerator<FontSource> GetEnumerator()
    {
        return items.GetEnumerator();
    }
    private FontSource GetFallbackItem()
    {
        FontSource fallback = fallbackItem;
        if (fallback == null)
        {
            // A fallback exists only for placeholder owners; any other owner gets
            // InvalidOperationException.
            if (!owner.IsPlaceholder()) throw new InvalidOperationException();
            fallback = fallbackItem = CreateFallbackItem(owner);
        }
        return fallback;
    }
    internal FontSource GetDefaultItem()
    {
        if (defaultItem == null)
        {
            FontSource best = SelectBest(FaceProperties.abqd, out bool found, -1);
            // When found is false the result is returned without caching, so later calls try
            // again.
            if (!found) return best;
            // An empty result falls back to the fallback item, and either is cached until
            // membership changes.
            defaultItem = best ?? GetFallbackItem();
        }
        return defaultItem;
    }
    internal FontSource FindByName(string name)
    {
        name = name.ToUpperInvariant();
        foreach (FontSource item in this)
        {
            if (item.LocalizedNames == null) continue;
            // First pass: a case-insensitive exact match against any localized name.
            foreach (var entry in item.LocalizedNames)
                if (name.Equals(entry.Value, StringComparison.OrdinalIgnoreCase)) return item;
        }
        // TryAdd keeps the first item for each upper-cased name, so earlier items win duplicates.
        var lookup = new Dictionary<string, FontSource>();
        foreach (FontSource item in this)
        {
            if (item.LocalizedNames == null) continue;
            foreach (var entry in item.LocalizedNames)
                lookup.TryAdd(entry.Value.ToUpperInvariant(), item);
        }
        // Drops trailing words one at a time: "ARIAL BLACK ITALIC" tries "ARIAL BLACK", then
        // "ARIAL"; the full name was already covered by the first pass.
        for (int i = name.LastIndexOf(' '); i > 0; i = name.LastIndexOf(' '))
        {
            name = name.Substring(0, i);
            if (lookup.TryGetValue(name, out FontSource match)) return match;
        }
        return null;
    }
    internal FontSource FindMatch(FaceProperties key)
    {
        // When abqk() is true the cached default item is used instead of a fresh search.
        return key.abqk() ? GetDefaultItem() : SelectBest(key, out bool found, -1);
    }
    private static DefaultItem CreateFallbackItem(FontFace owner)
    {
        var item = new DefaultItem(FaceProperties.abqd, 1, 0.671875, -0.15625, 0.078125, 0.3125, 0.078125, null, ItemStyle.ajlp, null);
        // The fallback is attached to the owner but never added to items, so Count does not
        // include it.
        item.AssignFamily(owner);
        return item;
    }
    internal FontSource SelectBest(FaceProperties key, out bool found, int codePoint)
    {
        found = true;
        // Binary search needs items ordered by key; an exact match is returned if there is no code
        // point filter or it has the glyph.
        if (IsReadOnly && ListExtensions.BinarySearch<FontSource, FaceProperties>(items, key, out int fallbackIndex))
        {
            var fallback0 = items[fallbackIndex];
            if (codePoint < 0 || fallback0.HasGlyph(codePoint)) return fallback0;
        }
        if (items.Count > 0)
        {
            int j;
            FontSource best;
            // A negative codePoint means no glyph filter; otherwise the search starts at the first
            // item having the glyph, and none means null.
            if (codePoint < 0)
            {
                j = 0;
                best = items[0];
            }
            else
            {
                best = null;
                for (j = 0; j < items.Count; j++)
                {
                    FontSource item = items[j];
                    if (item.HasGlyph(codePoint))
                    {
                        best = item;
                        break;
                    }
                }
                if (best == null) return null;
            }
            FaceProperties.KeyPart targetPart = key.abql();
            FaceProperties.KeyPart bestPart = best.__n0618377ecea7c97cc278e372().abql();
            j++;
            for (; j < items.Count; j++)
            {
                FontSource item = items[j];
                FaceProperties.KeyPart otherPart = item.__n0618377ecea7c97cc278e372().abql();
                // abqt decides whether this item's key part beats the current best for the target;
                // only items that pass the glyph filter replace it.
                if (otherPart.abqt(bestPart, targetPart))
                {
                    if (codePoint < 0 || item.HasGlyph(codePoint))
                    {
                        best = item;
                        bestPart = otherPart;
                    }
                }
            }
            return best;
        }
        else if (owner.__nba6fc3e294d560577d58ac57().Count == 1 &&
                 owner.__nba6fc3e294d560577d58ac57()[0].fdf())
        {
            found = owner.__nba6fc3e294d560577d58ac57().IsReadOnly;
            return ((CustomFontFamily)(object)owner).GetDefaultFamily().pcl().SelectBest(key, out bool innerFound, codePoint);
        }

        return null;
    }
    internal int IndexOfKey(FaceProperties key)
    {
        if (IsReadOnly)
        {
            if (!ListExtensions.BinarySearch<FontSource, FaceProperties>(items, key, out int foundIndex)) return -1;
            return foundIndex;
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].__n0618377ecea7c97cc278e372().Equals(key)) return i;
            return -1;
        }
    }
    private void CheckWritable()
    {
        owner.pcq();
    }
    private void ValidateItem(FontSource item, int allowedIndex)
    {
        ArgumentGuards.RequireNotNull(item, StringResources.GetString(1104320761));
        // Items already in any family, this one or another, are rejected.
        if (item.GetFamily() != null) throw new ArgumentException();
        int index = IndexOfKey(item.__n0618377ecea7c97cc278e372());
        // An insert passes -1, so any existing item with the same key counts as a duplicate.
        if (index >= 0 && index != allowedIndex) throw new ArgumentException(StringResources.GetString(1104275557));
    }
    private void DetachItem(FontSource item)
    {
        item.AssignFamily(null);
        // Membership changed, so the cached default must be chosen again.
        defaultItem = null;
    }
    private void AttachItem(FontSource item)
    {
        item.AssignFamily(owner);
        defaultItem = null;
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    internal void ResetItems()
    {
        // Clears the typeface of every item and of the fallback item, which is not in items.
        for (int i = 0; i < items.Count; i++) items[i].ClearTypeface();
        fallbackItem?.ClearTypeface();
    }
}
