/*
 * Loads a group of page elements from a format source and keeps them in step with it, like a
 * document that can be edited and then saved or reverted. The constructor fills the children from
 * the format. Edits reach EnterScope, which checks the format's editing mode and raises
 * changeCount. Commit writes the children back and marks the count as committed. Rollback reloads
 * the children and restores the count. In implicit mode, the tracker's cache slot holds one open
 * group at a time, so opening another group first finishes the one held there. The two nested
 * caches are stamped with changeCount and rebuild lazily after edits.
 */
using System;
using System.Diagnostics;

internal sealed class ChildGroup : ElementGroup, FallbackBrush
{
    /// <summary>
    /// Source the children are read from and written back to; tracker is obtained from it once, in
    /// the constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly IShapeFormat2 format;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly PdfDocument tracker;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ChildCollection3 childCollection;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool isOpen;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool isExternal;
    /// <summary>
    /// Raised by EnterScope on every edit; committedChangeCount is its value at the last load,
    /// commit or rollback, and the two differ exactly while edits are unsaved.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int changeCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int committedChangeCount;
    internal ConfigHost.PendingChange pendingChange;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ByteBuffer buffer = new();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ChildGroup.DescriptionCache descriptionCache;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ChildGroup.ChildIndexCache childIndexCache;

    /// <summary>
    /// Loading runs with isOpen set, so change notifications raised while filling the children skip
    /// EnterScope's mode checks; the counts are then aligned, e.g. if loading raised changeCount to
    /// 5, committedChangeCount becomes 5 and HasChanges is false.
    /// </summary>
    internal ChildGroup(IShapeFormat2 source, ColorSpace3 colorSpace = null, bool force = false)
        : base(null, ColorSpace3.bdab)
    {
        format = source;
        tracker = source.GetGeometry();
        isOpen = true;
        ResourceFlusher.ardm(format, Children(), buffer, colorSpace, force);
        isOpen = false;
        committedChangeCount = changeCount;
    }

    internal override bool __n40d5e8889bf34a6d280f9675() => true;

    internal IShapeFormat2 GetTarget() => format;

    internal string GetName()
    {
        return ResourceFlusher.ardw(format);
    }

    /// <summary>
    /// The name is written straight to the format; Close(true) then forces a rollback, which
    /// reloads the children from the format and drops any uncommitted edits.
    /// </summary>
    internal void SetName(string name)
    {
        Open();
        ResourceFlusher.ardx(format, name, 256);
        Close(true);
    }

    internal PdfResourceDictionary GetFormatInfo() => format.__nf98d9e2831beddb1be2c047e();

    /// <summary>
    /// Looks the index up among the keys of this group's mark elements, rebuilding the lookup if
    /// the group changed since the last call; returns null when no mark has that key.
    /// </summary>
    internal Element6 GetChild(int index)
    {
        return childIndexCache.FindChild(index, this);
    }

    /// <summary>
    /// Created lazily and dropped on commit, rollback and unregister, so the next call builds a
    /// fresh collection over the current children.
    /// </summary>
    internal ChildCollection3 GetChildCollection() => childCollection ??= new ChildCollection3(this);

    internal int GetVersion() => committedChangeCount;

    internal bool IsOpen() => isOpen;

    bool HasChanges() => committedChangeCount != changeCount;

    /// <summary>
    /// Does nothing if already open or if the format's __nfbf11e0735b0cfea2ff97dc4 returns
    /// non-null; a format whose mode is None cannot be opened.
    /// </summary>
    public void Open()
    {
        if (!isOpen && format.__nfbf11e0735b0cfea2ff97dc4() == null)
        {
            if (format.GetEffects() == ImplicitMode.None)
            {
                throw new InvalidOperationException(StringTable.bvwc(-1061093669));
            }

            isOpen = true;
        }
    }

    /// <summary>
    /// Commits only if open, then frees the tracker's cache slot when it holds this format in
    /// implicit mode; release unregisters even when the group was not open.
    /// </summary>
    public void Finish(bool force, bool release)
    {
        if (isOpen)
        {
            isOpen = false;

            Commit(force);

            if (format.GetEffects() == ImplicitMode.Implicit && format == tracker.GetCache())
            {
                tracker.SetCache(null);
            }
        }

        if (release) Unregister();
    }

    /// <summary>
    /// Tries the format's transform first, then the format as a FormField; once removal succeeds
    /// the group is marked external, so any later EnterScope throws, and all cached state is
    /// dropped.
    /// </summary>
    void Unregister()
    {
        if (format.__nfbf11e0735b0cfea2ff97dc4() != null) return;

        var removed = format.GetTransform()?.byyy(this) ??
            (format as FormField)?.RemoveWidget(this) ?? false;
        if (removed)
        {
            isExternal = true;
            childCollection = null;
            descriptionCache = default;
            childIndexCache = default;
        }
    }

    /// <summary>
    /// Children are flushed from the collection first so its pending state is part of what ardn
    /// writes back; force writes even with no counted edits.
    /// </summary>
    internal void Commit(bool force)
    {
        if (HasChanges() || force)
        {
            FlushChildren();
            childCollection = null;
            if (format.__nfbf11e0735b0cfea2ff97dc4() == null)
                ResourceFlusher.ardn(format, Children(), null);
            format.GetPen()?.bscw();
            committedChangeCount = changeCount;
        }
    }

    public void Close() => Close(false);
    /// <summary>
    /// Closing discards edits: it rolls back rather than commits, and a group that is not open is
    /// left untouched.
    /// </summary>
    internal void Close(bool force)
    {
        if (!isOpen) return;
        Rollback(force);

        if (format.GetEffects() == ImplicitMode.Implicit && format == tracker.GetCache())
        {
            tracker.SetCache(null);
        }
    }

    /// <summary>
    /// Reloads with isOpen set, as in the constructor. The caches are reset because changeCount
    /// returns to an earlier value, and a cache stamped with that value would otherwise be taken as
    /// current.
    /// </summary>
    internal void Rollback(bool force)
    {
        if (HasChanges() || force)
        {
            childCollection = null;
            isOpen = true;
            Children().Clear();
            format.GetPen()?.bscx();
            ResourceFlusher.ardm(format, Children(), buffer, format.__nfbf11e0735b0cfea2ff97dc4()?.ajnc(), false);
            isOpen = false;
            changeCount = committedChangeCount;
            descriptionCache = default;
            childIndexCache = default;
        }
        else
        {
            isOpen = false;
        }
    }

    internal void FlushChildren()
    {
        childCollection?.bmxj();
    }

    /// <summary>
    /// External groups reject all edits. Mode checks run only on the first edit after a commit
    /// while closed. For example, with both counts at 3 and the group closed, an Implicit format
    /// with a transform finishes the group held in the tracker's cache without releasing it, opens
    /// this group, stores the transform in the cache, and changeCount becomes 4; later edits see 4
    /// ≠ 3 and skip the checks.
    /// </summary>
    internal void EnterScope()
    {
        if (isExternal) throw new InvalidOperationException(StringTable.bvwc(-1061093761));

        if (committedChangeCount == changeCount && !isOpen)
        {
            switch (format.GetEffects())
            {
                case ImplicitMode.None:
                    throw new InvalidOperationException(StringTable.bvwc(-1061093669));
                case ImplicitMode.Explicit:
                    throw new InvalidOperationException(StringTable.bvwc(-1061093386));
                case ImplicitMode.Implicit:
                {
                    var transform = format.GetTransform();
                    if (transform != null)
                    {
                        tracker.GetCache()?.byyw().Finish(
                            force: false, 
                            release: false);
                        isOpen = true;
                        tracker.SetCache(transform);
                    }

                    break;
                }
            }
            format.__nfbf11e0735b0cfea2ff97dc4()?.ajnd();
        }

        changeCount++;
    }

    public override string ToString()
    {
        return descriptionCache.GetDescription(this);
    }

    PdfResourceDictionary FallbackBrush.__nf98d9e2831beddb1be2c047e() => GetFormatInfo();

    /// <summary>
    /// Caches the text produced from the group's descendants. It is rebuilt when changeCount moves
    /// and also on every call while the last scan found a Form child, so groups holding forms are
    /// never served from the cache.
    /// </summary>
    struct DescriptionCache
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] int cachedVersion;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] bool hasForm;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] string description;

        public string GetDescription(ChildGroup group)
        {
            if (description == null || cachedVersion != group.changeCount || hasForm)
            {
                cachedVersion = group.changeCount;
                hasForm = false;
                using (var cursor = group.Children().GetCursor())
                {
                    while (cursor.MoveNext())
                    {
                        if (cursor.Current.GetKind() == PageElementKind.Form)
                        {
                            hasForm = true;
                            break;
                        }
                    }
                }

                description = new TextSlice2(
                    group.tracker,
                    group.Children().Descendants(false), AffineTransform2.GetEmpty(),
                    group.arya(),
                    LayoutOptions.rga()).ToString();
            }

            return description;
        }
    }

    /// <summary>
    /// Maps the key from each non-End mark's descriptor to that mark. TryAdd keeps the first mark
    /// for a duplicate key, and marks without a descriptor or key are skipped.
    /// </summary>
    struct ChildIndexCache
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] int cachedVersion;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] System.Collections.Generic.Dictionary<int, Element6> marks;

        public Element6 FindChild(int index, ChildGroup group)
        {
            if (marks == null || cachedVersion != group.changeCount)
            {
                cachedVersion = group.changeCount;
                if (marks == null)
                    marks = new System.Collections.Generic.Dictionary<int, Element6>();
                else
                    marks.Clear();
                using (var cursor = group.Children().GetCursor())
                {
                    while (cursor.MoveNext())
                    {
                        var page = cursor.Current;
                        if (page.GetKind() == PageElementKind.Mark)
                        {
                            var mark = (Element6)page;
                            if (mark.aujn() != MarkerKind.End)
                            {
                                if (mark.aujl is { } descriptor)
                                {
                                    // Dictionary-kind descriptors are passed through blgm before
                                    // their key is read.
                                    if (descriptor.bpyh.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary)
                                        descriptor.bpyh.blgm();
                                    if (descriptor.bpyp() is { } key)
                                        marks.TryAdd(key, mark);
                                }
                            }
                        }
                    }
                }
            }

            return marks.TryGetValue(index, out var found) ? found : null;
        }
    }
}
