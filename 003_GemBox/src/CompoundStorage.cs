/*
 * Presents one storage entry of a compound file as a folder of named streams and child storages.
 * The children sit in a DirectoryTree that is loaded lazily and cached. Whenever the tree's root
 * changes, the storage entry's index is set to the root's revision, or to NoStream when the tree
 * is empty. Every public operation except RenameEntry first calls CheckDisposed. Lookups build a
 * key entry from the name and then check the found entry's region, so a stream and a storage are
 * never confused.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable 1591

internal sealed class CompoundStorage : SortableItem
{
    /// <summary>
    /// Cached child tree. It stays null until GetDirectory first loads it, and RenameEntry replaces
    /// it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DirectoryTree directory;

    /// <summary>
    /// Rejects a null entry or one with a negative revision before anything is stored, so every
    /// live instance has a usable entry id.
    /// </summary>
    internal CompoundStorage(StreamProfileReader compoundFile, IStorageRecord entry) : base(compoundFile)
    {
        if (entry == null || entry.Revision() < 0)
            throw new CacheExceptionBase(StringTable.GetLabel(-535625501));

        this.SetEntry(entry);
    }

    /// <summary>
    /// Loads the tree on first use from the entry's revision. If loading gives null, a new tree
    /// from CreateTree is cached instead, so callers get the same tree object on every later call.
    /// </summary>
    internal DirectoryTree GetDirectory()
    {
        if (this.directory == null)
        {
            this.directory = this.LoadDirectory(this.GetEntry().Revision());

            if (this.directory == null)
                this.directory = this.GetCompoundFile().CreateTree();
        }

        return this.directory;
    }

    /// <summary>
    /// Besides loading the tree, this re-synchronises the owning entry's index with the loaded
    /// root, or with NoStream when the tree has no root. A load therefore also corrects a stale
    /// index.
    /// </summary>
    private DirectoryTree LoadDirectory(int rootId)
    {
        DirectoryTree tree = this.GetCompoundFile().LoadTree(rootId);

        if (tree.GetRoot() != null)
            this.GetEntry().SetIndex((tree.GetRoot() as IStorageRecord).Revision());
        else
            this.GetEntry().SetIndex(DirectoryEntry.NoStream);

        return tree;
    }

    /// <summary>
    /// Null or empty names are rejected before any directory entry is allocated.
    /// </summary>
    public CompoundStream CreateStream(string name)
    {
        this.CheckDisposed();

        if (String.IsNullOrEmpty(name))
            throw new CacheExceptionBase(StringTable.GetLabel(-535625637));

        IStorageRecord entry = DirectoryEntry.CreateStream(name, RegionRange.StgStream, this.GetCompoundFile().GetDefaultColor());

        try
        {
            // Insert throws DuplicateItemException when a sibling already has this name. Only a
            // successful insert reaches the index update that follows.
            this.GetDirectory().Insert(entry);
            // The insert can change the tree's root, so the entry's index is refreshed to point at
            // the current root.
            this.GetEntry().SetIndex((this.GetDirectory().GetRoot() as IStorageRecord).Revision());
        }
        catch (DuplicateItemException)
        {
            // The entry allocated above is removed again before the error is raised, so a failed
            // create does not leave an orphan entry in the compound file.
            this.GetCompoundFile().RemoveEntry(entry.Revision());
            throw new CacheException2(StringTable.GetLabel(-535625611) + name + StringTable.GetLabel(-535624816) + this.GetName() + StringTable.GetLabel(-535624792));
        }

        return new CompoundStream(this.GetCompoundFile(), entry);
    }

    public CompoundStream OpenStream(string name)
    {
        this.CheckDisposed();

        // The key is built with the stream region. The region check on the match still decides
        // whether a stream was found.
        IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgStream);

        ISortableItem found;
        // A match with another region, such as a storage with the same name, counts as not found
        // and leads to ItemNotFoundException.
        if (this.GetDirectory().TryFind(key, out found) && ((IStorageRecord)found).Region() == RegionRange.StgStream)
        {
            return new CompoundStream(this.GetCompoundFile(), (IStorageRecord)found);
        }

        throw new ItemNotFoundException(StringTable.GetLabel(-535624799) + name + StringTable.GetLabel(-535624758));
    }

    public bool TryOpenStream(string name, out CompoundStream stream)
    {
        bool result = false;
        stream = null;

        // Does the same lookup as OpenStream, but turns a miss or any CacheException into false
        // with stream left null. Other exception types still propagate.
        try
        {
            this.CheckDisposed();

            IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgStream);

            ISortableItem found;
            if (this.GetDirectory().TryFind(key, out found) && ((IStorageRecord)found).Region() == RegionRange.StgStream)
            {
                stream = new CompoundStream(this.GetCompoundFile(), (IStorageRecord)found);
                result = true;
            }
        }
        catch (CacheException)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Same lookup as OpenStream, but a missing stream returns null instead of throwing.
    /// </summary>
    public CompoundStream OpenStreamOrNull(string name)
    {
        this.CheckDisposed();

        IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgStream);

        ISortableItem found;
        if (this.GetDirectory().TryFind(key, out found) && ((IStorageRecord)found).Region() == RegionRange.StgStream)
        {
            return new CompoundStream(this.GetCompoundFile(), (IStorageRecord)found);
        }

        return null;
    }

    public CompoundStorage OpenStorage(string name)
    {
        this.CheckDisposed();

        // The key uses the invalid region because only the name matters for the search. The region
        // check then accepts only storages.
        IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgInvalid);

        ISortableItem found;
        if (this.GetDirectory().TryFind(key, out found) && ((IStorageRecord)found).Region() == RegionRange.StgStorage)
        {
            return new CompoundStorage(this.GetCompoundFile(), found as IStorageRecord);
        }

        throw new ItemNotFoundException(StringTable.GetLabel(-535624799) + name + StringTable.GetLabel(-535624758));
    }

    public CompoundStorage OpenStorageOrNull(string name)
    {
        this.CheckDisposed();

        IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgInvalid);

        ISortableItem found;
        if (this.GetDirectory().TryFind(key, out found) && ((IStorageRecord)found).Region() == RegionRange.StgStorage)
        {
            return new CompoundStorage(this.GetCompoundFile(), found as IStorageRecord);
        }

        return null;
    }

    /// <summary>
    /// Counterpart of TryOpenStream for storages: a miss or a CacheException gives false and a null
    /// storage.
    /// </summary>
    public bool TryOpenStorage(string name, out CompoundStorage storage)
    {
        bool result = false;
        storage = null;

        try
        {
            this.CheckDisposed();

            IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgInvalid);

            ISortableItem found;
            if (this.GetDirectory().TryFind(key, out found) && ((IStorageRecord)found).Region() == RegionRange.StgStorage)
            {
                storage = new CompoundStorage(this.GetCompoundFile(), found as IStorageRecord);
                result = true;
            }
        }
        catch (CacheException)
        {
            result = false;
        }

        return result;
    }

    public CompoundStorage CreateStorage(string name)
    {
        this.CheckDisposed();

        if (String.IsNullOrEmpty(name))
            throw new CacheExceptionBase(StringTable.GetLabel(-535625637));

        IStorageRecord entry = DirectoryEntry.CreateStorage(name, RegionRange.StgStorage, this.GetCompoundFile().GetDefaultColor());

        try
        {
            // A name clash surfaces here as TextToken2, which is handled by freeing the new entry
            // and rethrowing as CacheException2.
            this.GetDirectory().Insert(entry);
        }
        catch (TextToken2)
        {
            this.GetCompoundFile().RemoveEntry(entry.Revision());
            throw new CacheException2(StringTable.GetLabel(-535625611) + name + StringTable.GetLabel(-535624816) + this.GetName() + StringTable.GetLabel(-535624792));
        }

        // The parent entry's index is updated only after a successful insert, because the insert
        // may have changed the root.
        IStorageRecord root = this.GetDirectory().GetRoot() as IStorageRecord;
        this.GetEntry().SetIndex(root.Revision());

        return new CompoundStorage(this.GetCompoundFile(), entry);
    }

    /// <summary>
    /// A null callback does nothing. Otherwise each direct child is wrapped as a CompoundStream or
    /// CompoundStorage and passed to the callback. With recursive set, children whose index is not
    /// NoStream are then walked as storages.
    /// </summary>
    public void ForEachEntry(Action<SortableItem> callback, bool recursive)
    {
        this.CheckDisposed();

        if (callback != null)
        {
            List<ISortableItem> collectedEntries = new List<ISortableItem>();

            this.GetDirectory().VisitAll(item =>
            {
                IStorageRecord entry = item as IStorageRecord;

                if (entry.Region() == RegionRange.StgStream)
                    callback(new CompoundStream(this.GetCompoundFile(), entry));
                else
                    callback(new CompoundStorage(this.GetCompoundFile(), entry));

                // Only entries with their own non-empty subtree are collected. Recursion starts
                // after the whole tree walk, so the callback sees every direct child before any
                // grandchild.
                if (entry.Index() != DirectoryEntry.NoStream)
                    collectedEntries.Add(item);
            });

            if (recursive && collectedEntries.Count > 0)
            {
                foreach (ISortableItem item in collectedEntries)
                {
                    IStorageRecord entry = item as IStorageRecord;
                    new CompoundStorage(this.GetCompoundFile(), entry).ForEachEntry(callback, recursive);
                }
            }
        }
    }

    public void DeleteEntry(string name)
    {
        this.CheckDisposed();

        ISortableItem found;
        ISortableItem replacement;

        IStorageRecord key = DirectoryEntry.ForLookup(name, RegionRange.StgInvalid);
        // The return value is ignored. A miss is detected by found being left null.
        this.GetDirectory().TryFind(key, out found);

        if (found == null)
            throw new ItemNotFoundException(StringTable.GetLabel(-535624723) + name + StringTable.GetLabel(-535624943));

        // The root entry can never be deleted. Entries whose region is neither storage nor stream
        // pass this check but match no case below, so nothing is removed.
        if (((IStorageRecord)found).Region() == RegionRange.StgRoot)
            throw new CacheExceptionBase(StringTable.GetLabel(-535624953));

        replacement = null;

        switch (((IStorageRecord)found).Region())
        {
            case RegionRange.StgStorage:
                CompoundStorage storage = new CompoundStorage(this.GetCompoundFile(), (IStorageRecord)found);

                // The child storage is emptied first by deleting each of its entries by title, so
                // the storage's subtree is cleared before the storage itself leaves this tree.
                foreach (ISortableItem child in storage.GetDirectory())
                {
                    IStorageRecord childEntry = child as IStorageRecord;
                    storage.DeleteEntry(childEntry.Title());
                }

                // Delete may report a replacement item. When it does, the replacement's id is the
                // one freed below instead of the found entry's id.
                this.GetDirectory().Delete(found, out replacement);

                if (this.GetDirectory().GetRoot() != null)
                    this.GetEntry().SetIndex((this.GetDirectory().GetRoot() as IStorageRecord).Revision());
                else
                    this.GetEntry().SetIndex(DirectoryEntry.NoStream);

                if (replacement != null)
                    found = replacement;

                this.GetCompoundFile().FreeEntry(((IStorageRecord)found).Revision());
                return;

            case RegionRange.StgStream:
                // The stream's data is freed before its directory entry is removed from the tree.
                this.GetCompoundFile().FreeStreamData((found as IStorageRecord).Revision());

                this.GetDirectory().Delete(found, out replacement);

                if (this.GetDirectory().GetRoot() != null)
                    this.GetEntry().SetIndex((this.GetDirectory().GetRoot() as IStorageRecord).Revision());
                else
                    this.GetEntry().SetIndex(DirectoryEntry.NoStream);

                if (replacement != null)
                    found = replacement;

                this.GetCompoundFile().FreeEntry(((IStorageRecord)found).Revision());
                return;
        }
    }

    public void RenameEntry(string oldName, string newName)
    {
        IStorageRecord key = DirectoryEntry.ForLookup(oldName, RegionRange.StgInvalid);
        ISortableItem found;

        // Any entry with the old name is renamed, whether stream or storage. A missing name throws
        // ItemNotFoundException.
        if (this.GetDirectory().TryFind(key, out found))
        {
            ((DirectoryEntry)found).SetTitle(newName);
        }
        else
        {
            throw new ItemNotFoundException(StringTable.GetLabel(-535624868) + oldName + StringTable.GetLabel(-535624888));
        }

        // The cached tree is rebuilt from the entry's revision after the title change, so later
        // lookups don't run against the tree that held the old name.
        this.directory = this.LoadDirectory(this.GetEntry().Revision());

        if (this.directory == null)
            this.directory = this.GetCompoundFile().CreateTree();
    }
}
