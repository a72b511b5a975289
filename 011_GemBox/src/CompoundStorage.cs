/*
 * Manages the child streams and storages of one compound-file storage entry through a red-black
 * directory tree, which is loaded on first use and then cached. Lookups build a key with
 * CompoundFile.bofg and also check the entry kind, so asking for a stream does not return a
 * storage of the same name, and the reverse. On a miss, Open methods throw EntryNotFoundException,
 * Find methods return null and Try methods return false. Whenever the tree is loaded or changed,
 * the current root's __n951374096d366457be8b4365() value is written back through aecl(); for an
 * empty tree, CompoundFile.boeo is written instead.
 */
using System;

internal sealed class CompoundStorage : BlobBase
{
    /// <summary>
    /// Null or empty names are rejected before any entry is allocated. If Insert or the root update
    /// throws NameBaseType, the new entry's slot is given back through aecj().xub. A
    /// StorageCreationException that names the entry and this storage is thrown in its place.
    /// </summary>
    public BlobStream CreateStream(string name)
	{
		this.aeck();
		if (string.IsNullOrEmpty(name))
		{
			throw new InvalidArgumentException(StringTable.bvwc(-1060705937));
		}
		EntryHandle entry = CompoundFile.bofh(name, StorageKind.StgStream, this.aecj().xve());
		try
		{
			this.GetDirectory().Insert(entry);
			aecl().__nfa5b69e6aa0cf2b56be56b7c(((EntryHandle)this.GetDirectory().GetRoot()).__n951374096d366457be8b4365());
		}
		catch (NameBaseType)
		{
			aecj().xub(entry.__n951374096d366457be8b4365());
			throw new StorageCreationException($"{StringTable.bvwc(-1060705983)}{name}{StringTable.bvwc(-1060705628)}{this.aeco()}{StringTable.bvwc(-1060705636)}");
		}
		return new BlobStream(aecj(), entry);
	}

	public BlobStream OpenStream(string name)
	{
		this.aeck();
		EntryHandle path = CompoundFile.bofg(name, StorageKind.StgStream);
		// An entry found under the name but not of kind StgStream is reported as not found.
		if (GetDirectory().TryFind(path, out DirectoryEntry stg) && ((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStream)
		{
			return new BlobStream(aecj(), (EntryHandle)stg);
		}
		throw new EntryNotFoundException($"{StringTable.bvwc(-1060705643)}{name}{StringTable.bvwc(-1060705538)}");
	}

	/// <summary>
	/// Only LookupFailure is caught, so any other exception from the lookup propagates. When the
	/// result is false, streamHandler stays null.
	/// </summary>
	public bool TryOpenStream(string name, out BlobStream streamHandler)
	{
		bool result = false;
		streamHandler = null;
		try
		{
			aeck();
			EntryHandle path = CompoundFile.bofg(name, StorageKind.StgStream);
			if (GetDirectory().TryFind(path, out DirectoryEntry stg) && ((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStream)
			{
				streamHandler = new BlobStream(aecj(), (EntryHandle)stg);
				result = true;
			}
		}
		catch (LookupFailure)
		{
			result = false;
		}
		return result;
	}

	public BlobStream FindStream(string name)
	{
		this.aeck();
		EntryHandle path = CompoundFile.bofg(name, StorageKind.StgStream);
		if (GetDirectory().TryFind(path, out DirectoryEntry stg) && ((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStream)
		{
			return new BlobStream(aecj(), (EntryHandle)stg);
		}
		return null;
	}

	public CompoundStorage OpenStorage(string name)
	{
		this.aeck();
		// The key is built with StgInvalid, unlike in stream lookups, and the kind check below
		// then admits only StgStorage entries.
		EntryHandle path = CompoundFile.bofg(name, StorageKind.StgInvalid);
		if (GetDirectory().TryFind(path, out DirectoryEntry stg) && ((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStorage)
		{
			return new CompoundStorage(aecj(), (EntryHandle)stg);
		}
		throw new EntryNotFoundException($"{StringTable.bvwc(-1060705643)}{name}{StringTable.bvwc(-1060705538)}");
	}

	public CompoundStorage FindStorage(string name)
	{
		this.aeck();
		EntryHandle path = CompoundFile.bofg(name, StorageKind.StgInvalid);
		if (GetDirectory().TryFind(path, out DirectoryEntry stg) && ((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStorage)
		{
			return new CompoundStorage(aecj(), (EntryHandle)stg);
		}
		return null;
	}

	public bool TryFindStorage(string name, out CompoundStorage storageHandler)
	{
		bool result = false;
		storageHandler = null;
		try
		{
			aeck();
			EntryHandle path = CompoundFile.bofg(name, StorageKind.StgInvalid);
			if (GetDirectory().TryFind(path, out DirectoryEntry stg) && ((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStorage)
			{
				storageHandler = new CompoundStorage(aecj(), (EntryHandle)stg);
				result = true;
			}
		}
		catch (LookupFailure)
		{
			result = false;
		}
		return result;
	}

	public CompoundStorage CreateStorage(string name)
	{
		this.aeck();
		if (string.IsNullOrEmpty(name))
		{
			throw new InvalidArgumentException(StringTable.bvwc(-1060705937));
		}
		// Unlike CreateStream, this uses CompoundFile.boff. The root is written back only after
		// Insert has succeeded, outside the try block.
		EntryHandle entry = CompoundFile.boff(name, StorageKind.StgStorage, this.aecj().xve());
		try
		{
			this.GetDirectory().Insert(entry);
		}
		catch (NameBase)
		{
			aecj().xub(entry.__n951374096d366457be8b4365());
			entry = null;
			throw new StorageCreationException($"{StringTable.bvwc(-1060705983)}{name}{StringTable.bvwc(-1060705628)}{this.aeco()}{StringTable.bvwc(-1060705636)}");
		}
		EntryHandle root = this.GetDirectory().GetRoot() as EntryHandle;
		aecl().__nfa5b69e6aa0cf2b56be56b7c(root.__n951374096d366457be8b4365());
		return new CompoundStorage(aecj(), entry);
	}

	/// <summary>
	/// Processes the direct children first, in the tree's own order. When isRecursive is set, it
	/// then descends into each queued child. A null processor makes the call a no-op.
	/// </summary>
	public void VisitEntries(global::System.Action<BlobBase> processor, bool isRecursive)
	{
		aeck();
		if (processor == null)
		{
			return;
		}
		global::System.Collections.Generic.List<DirectoryEntry> list = new global::System.Collections.Generic.List<DirectoryEntry>();
		global::System.Action<DirectoryEntry> visit = delegate(DirectoryEntry element)
		{
			EntryHandle entry = element as EntryHandle;
			// Any entry that is not a stream is wrapped as a CompoundStorage.
			if (entry.__nb297312dd1b96e31f0cb4a41() == StorageKind.StgStream)
			{
				processor(new BlobStream(aecj(), entry));
			}
			else
			{
				processor(new CompoundStorage(aecj(), entry));
			}
			// Only children whose __nae202a3d9fb3f148e27661c7() differs from CompoundFile.boeo are
			// queued for the recursive pass.
			if (entry.__nae202a3d9fb3f148e27661c7() != CompoundFile.boeo)
			{
				list.Add(element);
			}
		};
		GetDirectory().ForEachNodeInternal(visit);
		if (isRecursive && list.Count > 0)
		{
			// Recursion starts only after ForEachNodeInternal has finished this level, so every
			// direct child is processed before any grandchild.
			foreach (DirectoryEntry item in list)
			{
				EntryHandle entry = item as EntryHandle;
				new CompoundStorage(aecj(), entry).VisitEntries(processor, isRecursive);
			}
		}
	}

	public void DeleteEntry(string path)
	{
		aeck();
		EntryHandle key = CompoundFile.bofg(path, StorageKind.StgInvalid);
		GetDirectory().TryFind(key, out DirectoryEntry stg);
		if (stg == null)
		{
			throw new EntryNotFoundException($"{StringTable.bvwc(-1060705575)}{path}{StringTable.bvwc(-1060705755)}");
		}
		// The root can't be deleted. Kinds other than storage and stream pass through the switch
		// without any change.
		if (((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41() == StorageKind.StgRoot)
		{
			throw new InvalidArgumentException(StringTable.bvwc(-1060705741));
		}
		DirectoryEntry replacement = null;
		switch (((EntryHandle)stg).__nb297312dd1b96e31f0cb4a41())
		{
		case StorageKind.StgStorage:
		{
			// A storage is emptied first: each child is deleted through the child storage's own
			// DeleteEntry, which recurses into nested storages.
			CompoundStorage child = new CompoundStorage(aecj(), (EntryHandle)stg);
			RedBlackTree.NodeEnumerator enumerator = child.GetDirectory().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					EntryHandle childEntry = enumerator.Current as EntryHandle;
					child.DeleteEntry(childEntry.__n6f32276defb12aad013cbbe5());
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((global::System.IDisposable)enumerator).Dispose();
				}
			}
			// When Remove reports a replacement entry, the later xva call uses the replacement's
			// value instead of the removed entry's.
			GetDirectory().Remove(stg, out replacement);
			if (GetDirectory().GetRoot() != null)
			{
				aecl().__nfa5b69e6aa0cf2b56be56b7c(((EntryHandle)this.GetDirectory().GetRoot()).__n951374096d366457be8b4365());
			}
			else
			{
				aecl().__nfa5b69e6aa0cf2b56be56b7c(CompoundFile.boeo);
			}
			if (replacement != null)
			{
				stg = replacement;
			}
			aecj().xva(((EntryHandle)stg).__n951374096d366457be8b4365());
			break;
		}
		case StorageKind.StgStream:
			// A stream's data is released through xvb before its directory entry is removed. The
			// remaining steps mirror the storage case.
			aecj().xvb(((EntryHandle)stg).__n951374096d366457be8b4365());
			GetDirectory().Remove(stg, out replacement);
			if (GetDirectory().GetRoot() != null)
			{
				aecl().__nfa5b69e6aa0cf2b56be56b7c(((EntryHandle)this.GetDirectory().GetRoot()).__n951374096d366457be8b4365());
			}
			else
			{
				aecl().__nfa5b69e6aa0cf2b56be56b7c(CompoundFile.boeo);
			}
			if (replacement != null)
			{
				stg = replacement;
			}
			aecj().xva(((EntryHandle)stg).__n951374096d366457be8b4365());
			break;
		}
	}

	public void SetEntryLabel(string path, string newPath)
	{
		EntryHandle key = CompoundFile.bofg(path, StorageKind.StgInvalid);
		if (GetDirectory().TryFind(key, out DirectoryEntry stg))
		{
			((CompoundFile)stg).__n39a6c387a45f4368c75f3773(newPath);
		}
		else
		{
			throw new EntryNotFoundException($"{StringTable.bvwc(-1060705688)}{path}{StringTable.bvwc(-1060705668)}");
		}
		// Once the entry has the new name, the cached tree is dropped and reloaded from aecl(),
		// with xuc() as the fallback, so later lookups use a freshly loaded tree.
		directory = null;
		directory = this.LoadDirectory(aecl().__n951374096d366457be8b4365());
		if (directory == null)
		{
			directory = aecj().xuc();
		}
	}

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private RedBlackTree directory;

	internal CompoundStorage(Document3 fileHandler, EntryHandle entry)
		: base(fileHandler)
	{
		// Rejects a null entry, or one whose __n951374096d366457be8b4365() is negative, before
		// aecm stores it.
		if (entry == null || entry.__n951374096d366457be8b4365() < 0)
		{
			throw new InvalidArgumentException(StringTable.bvwc(-1060705833));
		}
		aecm(entry);
	}

	internal RedBlackTree GetDirectory()
	{
		// Loads lazily from the value held by aecl(). If loading yields null, aecj().xuc()
		// supplies the tree instead.
		if (directory == null)
		{
			directory = LoadDirectory(aecl().__n951374096d366457be8b4365());
			if (directory == null)
			{
				directory = aecj().xuc();
			}
		}
		return directory;
	}

	private RedBlackTree LoadDirectory(int index)
	{
		// Besides returning the tree, this sets aecl() to the loaded root, or to CompoundFile.boeo
		// when the tree has no root.
		RedBlackTree tree = aecj().xud(index);
		if (tree.GetRoot() != null)
		{
			aecl().__nfa5b69e6aa0cf2b56be56b7c(((EntryHandle)tree.GetRoot()).__n951374096d366457be8b4365());
		}
		else
		{
			aecl().__nfa5b69e6aa0cf2b56be56b7c(CompoundFile.boeo);
		}
		return tree;
	}
}
