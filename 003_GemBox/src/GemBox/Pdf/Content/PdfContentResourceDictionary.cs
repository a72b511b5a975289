/*
 * Base collection that presents one sub-dictionary of a content resources dictionary, such as Font
 * or ColorSpace, as an indexed list of typed resources. The sub-dictionary is reached through a
 * provider built from the owning resources and entry info, and may be null. Reads treat null as
 * empty, and removing the last entry or clearing sets it back to null. Items are not stored: each
 * index access or enumeration step converts the stored value again, so positions follow the
 * dictionary's enumeration order. Subclasses supply conversion, validation and the name prefix.
 * GetOrAdd assigns names and records each item's ResourceKey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

abstract class PdfContentResourceDictionary<T> : PdfCollection<T>
	where T : PdfContentResource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPdfDictionaryProvider dictionaryProvider;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal sealed override IPdfDictionaryProvider DictionaryProvider => this.dictionaryProvider;

	internal sealed override PdfBasicCollection Source => this.dictionaryProvider.Dictionary;

	internal sealed override PdfDictionary Dictionary => this.dictionaryProvider.Dictionary;

	/// <summary>
	/// There is no backing array; all entries live in Dictionary.
	/// </summary>
	internal sealed override PdfArray Items => null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int nameCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected abstract PdfDictionaryEntryInfo EntryInfo { get; }

	internal PdfContentResourceDictionary(PdfContentResources resources, PdfDictionaryEntryInfo entryInfo)
		: this(PdfDictionaryProvider.Create(resources, entryInfo))
	{
	}

	private PdfContentResourceDictionary(IPdfDictionaryProvider dictionaryProvider)
		: base(null)
	{
		this.dictionaryProvider = dictionaryProvider;
	}

	/// <summary>
	/// Indirect references are resolved first, so subclasses always convert the referenced object.
	/// </summary>
	private T ConvertResource(PdfBasicObject value)
		=> this.ConvertItem(value.Direct);

	private PdfBasicObject ConvertBackResource(T item)
		=> this.ConvertBackItem(item).IndirectOrSelf;

	/// <summary>
	/// With no sub-dictionary the collection reports zero items, version zero, and not read-only.
	/// </summary>
	private protected sealed override int ItemCount => this.Dictionary?.Count ?? 0;
	private protected sealed override int ItemsVersion => this.Dictionary?.Version ?? 0;
	internal sealed override bool IsItemsReadOnly => this.Dictionary?.IsReadOnly ?? false;
	private protected sealed override bool IsItemsFixedSize => this.Dictionary?.IsReadOnly ?? false;
	private protected sealed override bool IsItemsSynchronized => ((ICollection) this.Dictionary)?.IsSynchronized ?? false;
	private protected sealed override object ItemsSyncRoot => ((ICollection) this.Dictionary)?.SyncRoot;

	/// <summary>
	/// Linear walk, so each index access costs time proportional to the index. Callers check the
	/// range first; the default entry is only reached past the end.
	/// </summary>
	private PdfDictionaryEntry GetDictionaryEntry(int index)
	{
		int counter = 0;

		foreach (var dictionaryEntry in this.Dictionary)
		{
			if (counter == index)
				return dictionaryEntry;

			++counter;
		}

		return default;
	}

	private protected sealed override T GetItem(int index)
	{
		if (index < 0 || index >= this.ItemCount)
			throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, this.ItemCount - 1));

		var dictionaryEntry = this.GetDictionaryEntry(index);

		return this.ConvertResource(dictionaryEntry.Value);
	}

	private protected sealed override void SetItem(int index, T item)
	{
		if (index < 0 || index >= this.ItemCount)
			throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, this.ItemCount - 1));

		var value = this.ConvertBackResource(item);
		var dictionaryEntry = this.GetDictionaryEntry(index);

		// The existing key is kept and only its value is replaced. Container values go through
		// AsSettable(false) before being stored.
		this.Dictionary[dictionaryEntry.Key] = value.IsContainer ? ((PdfBasicContainer) value).AsSettable(false) : value;
	}

	private protected sealed override void InsertItem(int index, T item)
	{
		// Positional insertion is refused because every entry needs a name; Add and GetOrAdd
		// supply one.
		throw new NotSupportedException();
	}

	private protected sealed override void RemoveItem(int index)
	{
		if (index < 0 || index >= this.ItemCount)
			throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, this.ItemCount - 1));

		var dictionaryEntry = this.GetDictionaryEntry(index);
		this.Dictionary.Remove(dictionaryEntry.Key);

		// An emptied sub-dictionary is dropped through the provider rather than left as an empty
		// entry.
		if (this.ItemCount == 0)
			this.dictionaryProvider.Dictionary = null;
	}

	private protected sealed override void ClearItems()
	{
		// Clearing removes the whole sub-dictionary instead of its entries one by one.
		this.dictionaryProvider.Dictionary = null;
	}

	private protected sealed override int IndexOfItem(T item)
	{
		var counter = 0;

		var dictionary = this.Dictionary;
		if (dictionary != null)
		{
			foreach (var dictionaryEntry in dictionary)
			{
				// Each stored value is converted and compared with item using ==. The match
				// position is returned as the index.
				if (this.ConvertResource(dictionaryEntry.Value) == item)
					return counter;

				++counter;
			}
		}

		return -1;
	}

	private protected sealed override bool ContainsItem(T item)
		=> this.IndexOfItem(item) >= 0;

	private protected sealed override IEnumerator<T> GetItemsEnumerator()
		=> this.GetEnumerator();

	private PdfName GetKeyForItem(T item)
	{
		var dictionary = this.Dictionary;
		if (dictionary != null)
		{
			foreach (var dictionaryEntry in dictionary)
			{
				if (this.ConvertResource(dictionaryEntry.Value) == item)
					return dictionaryEntry.Key;
			}
		}

		return null;
	}

	private protected sealed override bool RemoveElementItem(T item)
	{
		var key = this.GetKeyForItem(item);
		if (key != null)
			this.Dictionary.Remove(key);

		// The sub-dictionary is also dropped when it was already empty, even if no key matched.
		if (this.ItemCount == 0)
			this.dictionaryProvider.Dictionary = null;

		return key != null;
	}

	private protected sealed override void CopyItemsTo(T[] array, int arrayIndex)
	{
		PdfCollection.VerifyCopyToArray(array, arrayIndex, this.Count);

		var counter = 0;

		foreach (var dictionaryEntry in this)
		{
			array[arrayIndex + counter] = dictionaryEntry;
			++counter;
		}
	}

	public struct Enumerator : IEnumerator<T>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfContentResourceDictionary<T> resourceDictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEnumerator<PdfDictionaryEntry> resourceDictionaryEnumerator;

		internal Enumerator(PdfContentResourceDictionary<T> resourceDictionary)
		{
			this.resourceDictionary = resourceDictionary;
			// With no sub-dictionary, a fresh empty dictionary is enumerated, so MoveNext returns
			// false at once.
			this.resourceDictionaryEnumerator = (resourceDictionary.Dictionary ?? PdfDictionary.Create()).GetEnumerator();
		}

		/// <summary>
		/// Conversion happens on every read of Current, not once per MoveNext.
		/// </summary>
		public T Current => this.resourceDictionary.ConvertResource(this.resourceDictionaryEnumerator.Current.Value);

		public bool MoveNext() => this.resourceDictionaryEnumerator.MoveNext();

		public void Dispose()
		{
			this.resourceDictionaryEnumerator.Dispose();
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => this.resourceDictionary.ConvertResource(((PdfDictionaryEntry) ((IEnumerator) this.resourceDictionaryEnumerator).Current).Value);

		void IEnumerator.Reset() => this.resourceDictionaryEnumerator.Reset();
	}

	public Enumerator GetEnumerator() => new Enumerator(this);

	internal T Get(PdfName name, int operandIndex, out string message)
	{
		var dictionary = this.Dictionary;
		if (dictionary != null && dictionary.TryGetValue(name, out var value))
		{
			value = value.Direct;
			// The referenced value is validated before conversion. An invalid value returns null
			// with the subclass's message.
			if ((message = this.ValidateItemSource(value, operandIndex)) is not null)
				return null;

			return this.ConvertItem(value);
		}

		// A missing sub-dictionary and a missing name both produce the same non-existing-resource
		// message.
		message = Messages.InvalidOperandNonExistingResource(operandIndex, this.EntryInfo.Key);
		return null;
	}

	protected abstract string GetNamePrefix(T item);

	protected abstract string ValidateItemSource(PdfBasicObject value, int operandIndex);

	internal void Replace(PdfName key, T item)
	{
		// Unlike Add, this overwrites any existing value and leaves the item's ResourceKey
		// untouched.
		this.GetProviderEditableDictionary()[key] = ToSettableEntryValue(this.ConvertBackResource(item));
	}

	internal void Add(PdfName name, T item)
	{
		this.GetProviderEditableDictionary().Add(name, ToSettableEntryValue(this.ConvertBackResource(item)));
		// Binding the key to this collection lets later GetOrAdd calls return the name without
		// searching.
		item.ResourceKey = new PdfResourceKey(name, this);
	}

	/// <summary>
	/// Returns the name under which item is stored, adding it if needed. First it checks for a key
	/// already bound here, then it searches by value. Next it tries a name the item carries without
	/// a container, and finally it generates a fresh name. For example, an unbound key "F1" with F1
	/// already taken falls through to GetNextFreeName.
	/// </summary>
	internal PdfName GetOrAdd(T item)
	{
		if (item.ResourceKey.Container == this)
			return item.ResourceKey.Name;

		var existingName = this.GetKeyForItem(item);
		if (existingName == null)
		{
			var nameKey = item.ResourceKey;

			PdfName name;
			if (nameKey.Container == null && nameKey.Name != null)
			{
				name = nameKey.Name;
				if (this.Contains(name))
					name = this.GetNextFreeName(item);
			}
			else
			{
				name = this.GetNextFreeName(item);
			}

			this.Add(name, item);
			return name;
		}
		else
		{
			item.ResourceKey = new PdfResourceKey(existingName, this);
			return existingName;
		}
	}

	/// <summary>
	/// Draws names until one is unused. For example, with prefix "CS", counter 0 and CS0 taken, it
	/// returns CS1 and leaves the counter at 2.
	/// </summary>
	PdfName GetNextFreeName(T item)
	{
		var prefix = this.GetNamePrefix(item);
		PdfName name;

		do
		{
			name = PdfName.Create(prefix + this.nameCount++);
		}
		while (this.Contains(name));

		return name;
	}

	/// <summary>
	/// Values already reachable indirectly are stored as they are. Direct values are wrapped in a
	/// new indirect object.
	/// </summary>
	static PdfBasicObject ToSettableEntryValue(PdfBasicObject value)
	{
		value = value.AsSettable();
		if (!value.IsDirect)
			return value;

		return PdfIndirectObject.Create(value);
	}

	bool Contains(PdfName name)
	{
		var dictionary = this.Dictionary;
		return dictionary != null && dictionary.ContainsKey(name);
	}

	/// <summary>
	/// Resets naming and unbinds every stored item's ResourceKey. After this, GetOrAdd must find
	/// items by value again.
	/// </summary>
	internal void ClearResourceKeys()
	{
		this.nameCount = 0;

		using (var enumerator = this.GetEnumerator())
		{
			while (enumerator.MoveNext())
				enumerator.Current.ResourceKey = default;
		}
	}
}
