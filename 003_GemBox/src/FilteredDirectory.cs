/*
 * Wraps a directory entry and hides the children named in a path list. Each path is split at its
 * first '/'. A name without a slash is hidden at this level. For a path such as "A/B/C", the
 * remainder "B/C" is filed under "A". When directory A is returned by GetEntry2 or the enumerator,
 * it is wrapped in its own FilteredDirectory, which hides "C" inside "B". ListNames,
 * ContainsEntry, GetEntryCount, GetEntry2 and enumeration apply the filter, and IsEmpty builds on
 * GetEntryCount. IsDirectory and IsDocument are constants, and the remaining members forward to
 * the wrapped entry unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class FilteredDirectory :
IDirectoryEntry,
External.NPOI.POIFS.FileSystem.Entry, IEnumerable<External.NPOI.POIFS.FileSystem.Entry>, IEnumerable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	List<string> unprotectedEntryNames;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Dictionary<string, List<string>> subNodePrefixesPerEntryName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IDirectoryEntry entry;

	public FilteredDirectory(IDirectoryEntry directoryEntry, ICollection<string> entriesToUnprotect)
    {
		this.entry = directoryEntry;
		this.unprotectedEntryNames = [];
		this.subNodePrefixesPerEntryName = [];
		foreach (string text in entriesToUnprotect)
        {
			// Only the first slash is used, so deeper levels stay in the remainder and are split
			// again by the child's wrapper.
			int num = text.IndexOf('/');
			if (num == -1)
            {
				this.unprotectedEntryNames.Add(text);
			}
			else
            {
				string item = text.Substring(num + 1);
				string key = text.Substring(0, num);
				if (!this.subNodePrefixesPerEntryName.ContainsKey(key))
                {
                    subNodePrefixesPerEntryName.Add(key, []);
				}
				this.subNodePrefixesPerEntryName[key].Add(item);
			}
		}
	}

	public IEnumerator<External.NPOI.POIFS.FileSystem.Entry> EnumerateEntries() => this.CreateEntryEnumerator();

	public List<string> ListNames() {
		var list = new List<string>();
		foreach (string text in this.entry.ListNames())
        {
			if (!this.unprotectedEntryNames.Contains(text))
            {
				list.Add(text);
			}
		}
		return list;
	}

	public bool IsEmpty() => this.GetEntryCount() == 0;

	public bool ContainsEntry(string name)
    {
		return !this.unprotectedEntryNames.Contains(name) && this.entry.ContainsEntry(name);
	}

	public int GetEntryCount()
    {
		// Starts from the unfiltered count and subtracts only those hidden names that actually
		// exist, so hiding an absent name does not lower the count.
		int num = this.entry.GetEntryCount();
		foreach (string name in this.unprotectedEntryNames)
        {
			if (this.entry.ContainsEntry(name))
            {
				num--;
			}
		}
		return num;
	}

	public IEnumerator<External.NPOI.POIFS.FileSystem.Entry> CreateEntryEnumerator() => new FilteredDirectory.EntryEnumerator(this);

	public External.NPOI.POIFS.FileSystem.Entry GetEntry2(string name)
    {
		if (this.unprotectedEntryNames.Contains(name))
        {
			// A hidden name behaves as absent and raises FileNotFoundException carrying the name.
			throw new FileNotFoundException(name);
		}
		External.NPOI.POIFS.FileSystem.Entry entry = this.entry.GetEntry2(name);
		return this.WrapEntry(entry);
	}

	External.NPOI.POIFS.FileSystem.Entry WrapEntry(External.NPOI.POIFS.FileSystem.Entry child)
    {
		string name = child.GetName();
		// Only directory children with pending sub-paths are wrapped; documents and other
		// directories are returned as they are.
		if (this.subNodePrefixesPerEntryName.ContainsKey(name) &&
            child is IDirectoryEntry)
        {
			return new FilteredDirectory((IDirectoryEntry)child,
                this.subNodePrefixesPerEntryName[name]);
		}
		return child;
	}

	public IIndexedEntry OpenStream(string name, Stream stream)
    {
		return this.entry.OpenStream(name, stream);
	}

	public IIndexedEntry OpenStream(string name, int number, ISegmentVisitor visitor)
    {
		return this.entry.OpenStream(name, number, visitor);
	}

	public IDirectoryEntry GetEntry(string name)
    {
		return this.entry.GetEntry(name);
	}

	public ByteStorage Document()
    {
		return this.entry.Document();
	}

	public void SetDocument(ByteStorage document)
    {
		this.entry.SetDocument(document);
	}

	public string GetName() => this.entry.GetName();

	public bool IsDirectory() => true;

	public bool IsDocument() => false;

	public IDirectoryEntry GetParent()
    {
		return this.entry.GetParent();
	}

	public bool HasSubDirectories()
    {
		return this.entry.HasSubDirectories();
	}

	/// <summary>
	/// Forwards without the hidden-name check that ContainsEntry applies.
	/// </summary>
	public bool HasEntry(string name)
    {
		return this.entry.HasEntry(name);
	}

	public IEnumerator<External.NPOI.POIFS.FileSystem.Entry> GetEnumerator()
    {
		return new FilteredDirectory.EntryEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
    {
		return new FilteredDirectory.EntryEnumerator(this);
	}

	sealed class EntryEnumerator :
        IEnumerator<External.NPOI.POIFS.FileSystem.Entry>, IEnumerator, IDisposable
    {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerator<External.NPOI.POIFS.FileSystem.Entry> innerEnumerator;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		External.NPOI.POIFS.FileSystem.Entry entryIn;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IDirectoryEntry directory;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		FilteredDirectory owner;

		/// <summary>
		/// Iterates the wrapped directory's own entries. Reset is not supported, so iterating again
		/// needs a fresh enumerator.
		/// </summary>
		public EntryEnumerator(FilteredDirectory b)
        {
			owner = b;
			directory = b.entry;
			innerEnumerator = directory.EnumerateEntries();
		}

		public void ThrowInvalidOperation()
        {
			throw new InvalidOperationException(StringTable.GetLabel(-535709576));
		}

		public External.NPOI.POIFS.FileSystem.Entry Current => entryIn;

		public void Dispose()
        {
		}

		object System.Collections.IEnumerator.Current => entryIn;

		public bool MoveNext()
        {
			// Clearing first leaves Current null once the inner enumerator is exhausted. Hidden
			// names are skipped, and each surviving entry passes through WrapEntry.
			entryIn = null;
			while (innerEnumerator.MoveNext())
            {
				External.NPOI.POIFS.FileSystem.Entry candidate = innerEnumerator.Current;
				if (!owner.unprotectedEntryNames.Contains(candidate.GetName()))
                {
					entryIn = owner.WrapEntry(candidate);
					break;
				}
			}
			return entryIn != null;
		}

		public void Reset()
        {
			throw new NotSupportedException();
		}
	}
}
