/*
 * Keeps a portfolio's sort levels in two parallel PDF arrays: sortKeys holds one field name per
 * level, and ascendingFlags holds that level's direction. The flag array is kept short: a missing
 * flag means ascending, and trailing true values are trimmed. LoadSortArrays reads the owner's
 * CollectionSort dictionary once, in the constructor. Every edit first changes the arrays and then
 * calls SaveCollectionSortDictionary, which writes them back. A single value is stored as a bare
 * name or boolean, and an empty list drops the dictionary. The enumerator and the copy method
 * build each PdfPortfolioSortLevel on demand from both arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios;

public sealed class PdfPortfolioSortLevelCollection : PdfCollection<PdfPortfolioSortLevel>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPortfolio owner;

	/// <summary>
	/// Holds one entry per level. When the stored S entry was already an array, this is that same
	/// array, so edits to it change the document in place.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfArray sortKeys;
	/// <summary>
	/// Parallel to sortKeys but may be shorter. Index i has a flag only if i &lt; Count.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfArray ascendingFlags;

	internal PdfPortfolioSortLevelCollection(PdfPortfolio owner)
		: base(null)
	{
		this.owner = owner;
		// Must run before any other member, because every member reads sortKeys and
		// ascendingFlags.
		LoadSortArrays();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor CollectionSortEntry = new PdfEntryDescriptor("CollectionSort", PdfObjectType2.Dictionary, 379, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor SortKeyEntry = new PdfEntryDescriptor("S", PdfObjectType2.Name, 381, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor AscendingEntry = new PdfEntryDescriptor("A", PdfObjectType2.Boolean, 381, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfDictionary CollectionSortDictionary
	{
		get => (PdfDictionary)owner.GetDictionary().GetEntry(CollectionSortEntry);
		set => owner.GetDictionary().SetEntry(CollectionSortEntry, value);
	}

	/// <inheritdoc/>
	internal override PdfBasicCollection Source => sortKeys;

	/// <inheritdoc/>
	internal override PdfArray GetStorageArray() => sortKeys;

	/// <summary>
	/// Removes only the first level whose resolved key equals t. RemoveItemAt also fixes the flags
	/// and saves.
	/// </summary>
	internal bool RemoveByFieldKey(PdfName t)
	{
		for (var i = 0; i < sortKeys.Count; i++)
		{
			if (sortKeys[i].ResolveDirect().Equals(t))
			{
				RemoveItemAt(i);
				return true;
			}
		}
		return false;
	}

	/// <inheritdoc/>
	private protected override PdfPortfolioSortLevel ConvertFromBasicObject(PdfBasicObject obj) => throw new NotSupportedException();

	/// <inheritdoc/>
	private protected override PdfBasicObject ConvertToBasicObject(PdfPortfolioSortLevel e) => throw new NotSupportedException();

	/// <inheritdoc/>
	private protected override PdfPortfolioSortLevel GetItemAt(int index) => new PdfPortfolioSortLevel((PdfName)sortKeys[index].ResolveDirect(), GetIsAscending(index));

	/// <inheritdoc/>
	private protected override void SetItemAt(int index, PdfPortfolioSortLevel value)
	{
		// A level may only name a field already defined in the owner's Fields.
		if (!owner.Fields.Contains(value.FieldKey))
			throw new ArgumentException(FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898102877), new object[] { value.FieldKey }), nameof(value));

		sortKeys[index] = value.FieldKey;
		// Keys are changed before flags, and the dictionary is saved last, so it sees both arrays
		// already updated.
		SetIsAscending(index, value.Ascending);
		SaveCollectionSortDictionary();
	}

	/// <inheritdoc/>
	private protected override void InsertItem(int index, PdfPortfolioSortLevel value)
	{
		if (!owner.Fields.Contains(value.FieldKey))
			throw new ArgumentException(FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898102877), new object[] { value.FieldKey }), nameof(value));

		sortKeys.Insert(index, value.FieldKey);
		InsertIsAscending(index, value.Ascending);
		SaveCollectionSortDictionary();
	}

	/// <inheritdoc/>
	private protected override void RemoveItemAt(int index)
	{
		sortKeys.RemoveAt(index);
		RemoveAtIsAscending(index);
		SaveCollectionSortDictionary();
	}

	/// <inheritdoc/>
	private protected override void ClearItems()
	{
		sortKeys.Clear();
		ascendingFlags.Clear();
		SaveCollectionSortDictionary();
	}

	/// <inheritdoc/>
	private protected override int IndexOfItem(PdfPortfolioSortLevel value)
	{
		for (var i = 0; i < sortKeys.Count; i++)
		{
			if (sortKeys[i].Equals(value.FieldKey) && GetIsAscending(i) == value.Ascending)
			{
				return i;
			}
		}
		return -1;
	}

	/// <inheritdoc/>
	private protected override bool ContainsItem(PdfPortfolioSortLevel value) => IndexOfItem(value) >= 0;

	/// <inheritdoc/>
	private protected override void CopyItemsTo(PdfPortfolioSortLevel[] array, int arrayIndex)
	{
		PdfCollection.ValidateCopyToArguments(array, arrayIndex, sortKeys.Count);
		for (var i = 0; i < sortKeys.Count; i++)
		{
			array[arrayIndex + i] = new PdfPortfolioSortLevel((PdfName)sortKeys[i].ResolveDirect(), GetIsAscending(i));
		}
	}

	public Enumerator GetEnumerator() => new Enumerator(this);

	private protected override IEnumerator<PdfPortfolioSortLevel> GetGenericEnumerator() => GetEnumerator();

	/// <summary>
	/// A bare S name is wrapped in a new one-element array. An S of any other type, not a name or
	/// array, is replaced by an empty array.
	/// </summary>
	private void LoadSortArrays()
	{
		var sortDictionary = CollectionSortDictionary;
		if (sortDictionary == null)
		{
			sortKeys = PdfArray.Create();
			ascendingFlags = PdfArray.Create();
			return;
		}

		var name = sortDictionary.GetEntry(SortKeyEntry);
		switch (name.ObjectType)
		{
			case PdfBasicObjectType.Name:
				sortKeys = PdfArray.Create(1);
				sortKeys.Add(name);
				break;
			case PdfBasicObjectType.Array:
				sortKeys = (PdfArray)name;
				break;
			default:
				// Reset if type mismatch
				sortKeys = PdfArray.Create();
				break;
		}

		var ascending = sortDictionary.GetEntry(AscendingEntry);
		if (ascending == null)
		{
			ascendingFlags = PdfArray.Create();
			return;
		}
		switch (ascending.ObjectType)
		{
			case PdfBasicObjectType.Boolean:
				ascendingFlags = PdfArray.Create(1);
				// A lone true is dropped because ascending is the default. Only a lone false is
				// kept as a flag.
				if (ascending == PdfBoolean.False)
				{
					ascendingFlags.Add(ascending);
				}
				break;
			case PdfBasicObjectType.Array:
				ascendingFlags = (PdfArray)ascending;
				// Flags beyond the number of keys are cut off. The array is cloned first so the
				// stored A array is left unchanged.
				if (ascendingFlags.Count > sortKeys.Count)
				{
					ascendingFlags = ascendingFlags.Clone(true);
					// remove if array too long
					while (ascendingFlags.Count > sortKeys.Count)
						ascendingFlags.RemoveAt(ascendingFlags.Count - 1);
				}
				if (ascendingFlags.Count > 0)
				{
					// Trailing trues are trimmed. The array is cloned first if it is still the
					// stored one. Example: [false, true, true] becomes [false].
					if (ascendingFlags[ascendingFlags.Count - 1].ResolveDirect() == PdfBoolean.True)
					{
						if (ReferenceEquals(ascendingFlags, ascending))
							ascendingFlags = ascendingFlags.Clone(true);
						while (ascendingFlags.Count > 0)
						{
							if (ascendingFlags[ascendingFlags.Count - 1].ResolveDirect() != PdfBoolean.True)
							{
								break;
							}
							ascendingFlags.RemoveAt(ascendingFlags.Count - 1);
						}
					}
				}
				break;
			default:
				// Reset
				ascendingFlags = PdfArray.Create();
				break;
		}
	}

	/// <summary>
	/// An empty list removes S and A and clears the dictionary. With no dictionary yet, one is
	/// created holding S, and A only if there are flags. Otherwise an entry is rewritten only when
	/// the stored object differs by reference from what should be stored.
	/// </summary>
	private void SaveCollectionSortDictionary()
	{
		var sortDictionary = CollectionSortDictionary;

		if (sortKeys.Count == 0)
		{
			if (sortDictionary != null)
			{
				sortDictionary.Remove(SortKeyEntry.GetPdfName());
				sortDictionary.Remove(AscendingEntry.GetPdfName());
				CollectionSortDictionary = null;
			}
			return;
		}
		else if (sortDictionary == null)
		{
			CollectionSortDictionary = sortDictionary = PdfDictionary.Create(1);
			// One key is stored as a bare name and more as the array. Flags follow the same rule.
			sortDictionary.SetEntry(SortKeyEntry, sortKeys.Count == 1 ? sortKeys[0] : sortKeys);
			if (ascendingFlags.Count > 0)
				sortDictionary.SetEntry(AscendingEntry, ascendingFlags.Count == 1 ? ascendingFlags[0] : ascendingFlags);
			return;
		}

		// Sort keys
		var storedSortKeys = sortDictionary.GetEntry(SortKeyEntry);
		if (sortKeys.Count == 1)
		{
			if (storedSortKeys != sortKeys[0])
				sortDictionary.SetEntry(SortKeyEntry, sortKeys[0]);
		}
		else if (storedSortKeys != sortKeys)
		{
			sortDictionary.SetEntry(SortKeyEntry, sortKeys);
		}

		// Ascending flags
		var storedAscendingFlags = sortDictionary.GetEntry(AscendingEntry);
		// All levels are ascending, so the A entry is removed.
		if (ascendingFlags.Count == 0)
		{
			if (storedAscendingFlags != null)
				sortDictionary.Remove(AscendingEntry.GetPdfName());
			return;
		}
		else if (ascendingFlags.Count == 1)
		{
			if (storedAscendingFlags != ascendingFlags[0])
				sortDictionary.SetEntry(AscendingEntry, ascendingFlags[0]);
		}
		else if (storedAscendingFlags != ascendingFlags)
		{
			sortDictionary.SetEntry(AscendingEntry, ascendingFlags);
		}
	}

	private bool GetIsAscending(int index)
	{
		// An index past the flag array counts as ascending. Example: keys [Name, Size, Date] with
		// flags [false] give Name descending, and Size and Date ascending.
		if (index >= ascendingFlags.Count)
			return true;

		return ((PdfBoolean)ascendingFlags[index].ResolveDirect()).Value;
	}
	/// <summary>
	/// Setting the last stored flag to ascending removes it and any trues now at the end. Example:
	/// [false, true, false] at index 2 gives [false]. A descending value past the end pads with
	/// trues. Example: [false] at index 3 gives [false, true, true, false].
	/// </summary>
	private void SetIsAscending(int index, bool ascending)
	{
		if (index < ascendingFlags.Count)
		{
			// Original contains the entry
			if (ascending && index == ascendingFlags.Count - 1)
			{
				// Remove the last entry and all trailing true values.
				ascendingFlags.RemoveAt(ascendingFlags.Count - 1);
				while (ascendingFlags.Count > 0)
				{
					if (ascendingFlags[ascendingFlags.Count - 1] != PdfBoolean.True)
					{
						break;
					}
					ascendingFlags.RemoveAt(ascendingFlags.Count - 1);
				}
			}
			else
			{
				ascendingFlags[index] = PdfBoolean.FromBool(ascending);
			}
		}
		else if (!ascending)
		{
			// Need to add false
			while (index > ascendingFlags.Count)
				ascendingFlags.Add(PdfBoolean.True);
			ascendingFlags.Add(PdfBoolean.False);
		}
	}
	private void InsertIsAscending(int index, bool ascending)
	{
		// Inserting at the end as ascending needs no flag, because the default covers it.
		// Inserting anywhere earlier shifts the later flags so they stay aligned with their keys.
		if (index <= ascendingFlags.Count)
		{
			// Original contains the entry
			if (!ascending || (index != ascendingFlags.Count))
				ascendingFlags.Insert(index, PdfBoolean.FromBool(ascending));
		}
		else if (!ascending)
		{
			// Need to add false
			while (index > ascendingFlags.Count)
				ascendingFlags.Add(PdfBoolean.True);
			ascendingFlags.Add(PdfBoolean.False);
		}
	}
	private void RemoveAtIsAscending(int index)
	{
		// A level past the flag array had no flag, so nothing shifts.
		if (index >= ascendingFlags.Count)
			return;

		// After removal, trailing trues are trimmed to keep the array in its short form.
		ascendingFlags.RemoveAt(index);
		// Remove all trailing true values.
		while (ascendingFlags.Count > 0)
		{
			if (ascendingFlags[ascendingFlags.Count - 1] != PdfBoolean.True)
			{
				break;
			}
			ascendingFlags.RemoveAt(ascendingFlags.Count - 1);
		}
	}

	/// <summary>
	/// Enumerates the elements of PdfPortfolioSortLevelCollection.
	/// </summary>
	public struct Enumerator : IEnumerator<PdfPortfolioSortLevel>
	{
		/// <summary>The collection being enumerated.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPortfolioSortLevelCollection collection;
		/// <summary>The underlying array's enumerator.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray.Enumerator enumerator;
		/// <summary>The index within the collection of the current object.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		/// <summary>
		/// Walks sortKeys and keeps its own index, which is used to look up each level's flag.
		/// </summary>
		internal Enumerator(PdfPortfolioSortLevelCollection collection)
		{
			this.collection = collection;
			enumerator = collection.sortKeys.GetEnumerator();
			index = -1;
		}

		/// <inheritdoc/>
		public PdfPortfolioSortLevel Current => new PdfPortfolioSortLevel((PdfName)enumerator.Current.ResolveDirect(), collection.GetIsAscending(index));

		/// <summary>Moving to the next item.</summary>
		public bool MoveNext()
		{
			var moveNext = enumerator.MoveNext();
			if (moveNext)
				index++;
			return moveNext;
		}

		/// <summary>No resources to release.</summary>
		public void Dispose() { }

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => new PdfPortfolioSortLevel((PdfName)((PdfBasicObject)((IEnumerator)enumerator).Current).ResolveDirect(), collection.GetIsAscending(index));

		/// <inheritdoc/>
		void IEnumerator.Reset()
		{
			((IEnumerator)enumerator).Reset();
			// The index is reset together with the array enumerator so that flags stay matched to
			// their keys.
			index = -1;
		}
	}
}
