/*
 * Presents the portfolio's Sort dictionary as a list of sort levels, with field keys held in s
 * (the S entry) and directions in a (the A entry). Sync builds both arrays once at construction.
 * Each list edit changes s and a together, and SyncBack then writes them back, storing a lone item
 * instead of a one-element array and dropping Sort when no level remains. a is kept no longer than
 * s, with trailing true entries stripped, so any index past its end reads as ascending.
 */
namespace GemBox.Pdf.Portfolios;

using System.Collections;
using System.Diagnostics;
using GemBox.Pdf.Objects;

internal sealed class PdfPortfolioSortLevelCollection : PdfCollection<PdfPortfolioSortLevel>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo SortEntryInfo = new("Sort", PdfValueTypes.Dictionary, 379, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo SEntryInfo = new("S", PdfValueTypes.Name | PdfValueTypes.Array, 381, PdfVersion.PDF_1_0, PdfValueOptions.Required);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo AEntryInfo = new("A", PdfValueTypes.Boolean | PdfValueTypes.Array, 381, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPortfolio portfolio;
	/// <summary>
	/// When the stored S entry is an array, s is that same array, so edits through s change the
	/// document object directly; SyncBack compares by reference to skip writes that are already in
	/// place.
	/// </summary>
	private PdfArray s = null!, a = null!;

	internal PdfPortfolioSortLevelCollection(PdfPortfolio portfolio) : base(null!)
	{
		this.portfolio = portfolio;

		Sync();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfDictionary? Sort
	{
		get => (PdfDictionary?)portfolio.Dictionary[SortEntryInfo];
		set => portfolio.Dictionary[SortEntryInfo] = value;
	}

	internal override PdfBasicCollection Source => s;

	internal override PdfArray Items => s;

	/// <summary>
	/// Removes the first level on fieldKey whatever its direction, comparing the resolved value so
	/// indirect entries match. Returns false when no level uses the key.
	/// </summary>
	internal bool Remove(PdfName fieldKey)
	{
		for (int i = 0; i < s.Count; i++)
		{
			if (s[i].Direct.Equals(fieldKey))
			{
				RemoveItem(i);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// A level spans one entry of s and possibly one of a, so items are never converted singly;
	/// every accessor below reads both arrays instead.
	/// </summary>
	private protected override PdfPortfolioSortLevel ConvertItem(PdfBasicObject value) => throw new NotSupportedException();

	private protected override PdfBasicObject ConvertBackItem(PdfPortfolioSortLevel item) => throw new NotSupportedException();

	/// <summary>
	/// Example: with S [/Name /Size] and A [false], index 0 is descending and index 1 is ascending,
	/// because index 1 lies past the end of a.
	/// </summary>
	private protected override PdfPortfolioSortLevel GetItem(int index) => new((PdfName)s[index].Direct, AscendingGetItem(index));

	private protected override void SetItem(int index, PdfPortfolioSortLevel item)
	{
		// The key is checked against the portfolio's fields before anything changes, so a rejected
		// level leaves s, a and the dictionary as they were.
		if (!portfolio.Fields.Contains(item.FieldKey))
			throw new ArgumentException($"The '{item.FieldKey}' {nameof(PdfPortfolioField)} key is not in the PDF portfolio.", nameof(item));

		s[index] = item.FieldKey;
		AscendingSetItem(index, item.Ascending);

		SyncBack();
	}

	private protected override void InsertItem(int index, PdfPortfolioSortLevel item)
	{
		if (!portfolio.Fields.Contains(item.FieldKey))
			throw new ArgumentException($"The '{item.FieldKey}' {nameof(PdfPortfolioField)} key is not in the PDF portfolio.", nameof(item));

		s.Insert(index, item.FieldKey);
		AscendingInsertItem(index, item.Ascending);

		SyncBack();
	}

	private protected override void RemoveItem(int index)
	{
		s.RemoveAt(index);
		AscendingRemoveItem(index);

		SyncBack();
	}

	private protected override void ClearItems()
	{
		s.Clear();
		a.Clear();

		SyncBack();
	}

	private protected override int IndexOfItem(PdfPortfolioSortLevel item)
	{
		for (int i = 0; i < s.Count; i++)
		{
			if (s[i].Equals(item.FieldKey) && AscendingGetItem(i) == item.Ascending)
				return i;
		}

		return -1;
	}

	private protected override bool ContainsItem(PdfPortfolioSortLevel item) => IndexOfItem(item) >= 0;

	private protected override void CopyItemsTo(PdfPortfolioSortLevel[] array, int arrayIndex)
	{
		PdfCollection.VerifyCopyToArray(array, arrayIndex, s.Count);

		for (int i = 0; i < s.Count; i++)
			array[arrayIndex + i] = new((PdfName)s[i].Direct, AscendingGetItem(i));
	}

	public Enumerator GetEnumerator() => new(this);

	private protected override IEnumerator<PdfPortfolioSortLevel> GetItemsEnumerator() => GetEnumerator();

	private void Sync()
	{
		var sort = Sort;

		if (sort is null)
		{
			s = PdfArray.Create();
			a = PdfArray.Create();
		}
		else
		{
			// S may be a single name or an array. A name is wrapped in a new one-element array,
			// and a missing or other-typed value gives an empty list.
			var si = sort[SEntryInfo];
			switch (si.ObjectType)
			{
				case PdfBasicObjectType.Name:
					s = PdfArray.Create(1);
					s.Add(si);
					break;
				case PdfBasicObjectType.Array:
					s = (PdfArray)si;
					break;
				default:
					s = PdfArray.Create();
					break;
			}

			var ai = sort[AEntryInfo];
			if (ai is null)
			{
				a = PdfArray.Create();
			}
			else
			{
				switch (ai.ObjectType)
				{
					// A lone true is dropped because ascending is the default, so only a lone
					// false is kept.
					case PdfBasicObjectType.Boolean:
						a = PdfArray.Create(1);
						if (ai == PdfBoolean.False)
							a.Add(ai);
						break;
					case PdfBasicObjectType.Array:
						a = (PdfArray)ai;
						// Directions beyond the number of keys are cut from a clone, and trailing
						// true entries are then stripped, cloning first if a is still the stored
						// array. Example: S [/X /Y] with A [false true true] becomes [false true],
						// then [false].
						if (a.Count > s.Count)
						{
							a = a.Clone(true);
							while (a.Count > s.Count)
								a.RemoveAt(a.Count - 1);
						}
						if (a.Count > 0 && a[a.Count - 1].Direct == PdfBoolean.True)
						{
							if (a == ai)
								a = a.Clone(true);

							while (a.Count > 0)
							{
								if (a[a.Count - 1].Direct == PdfBoolean.True)
									a.RemoveAt(a.Count - 1);
								else
									break;
							}
						}
						break;
					default:
						a = PdfArray.Create();
						break;
				}
			}
		}
	}

	private void SyncBack()
	{
		var sort = Sort;

		// With no levels left, S and A are removed and the Sort entry is cleared from the
		// portfolio.
		if (s.Count == 0)
		{
			if (sort is not null)
			{
				sort.Remove(SEntryInfo.Key);
				sort.Remove(AEntryInfo.Key);

				Sort = null;
			}
		}
		else
		{
			if (sort is null)
			{
				Sort = sort = PdfDictionary.Create(1);
				// A single key is stored as the bare name, and A is written only when some
				// direction differs from the default.
				sort[SEntryInfo] = s.Count == 1 ? s[0] : s;

				if (a.Count > 0)
					sort[AEntryInfo] = a.Count == 1 ? a[0] : a;
			}
			else
			{
				var si = sort[SEntryInfo];
				if (s.Count == 1)
				{
					if (si != s[0])
						sort[SEntryInfo] = s[0];
				}
				else
				{
					if (si != s)
						sort[SEntryInfo] = s;
				}

				var ai = sort[AEntryInfo];
				if (a.Count == 0)
				{
					if (ai is not null)
						sort.Remove(AEntryInfo.Key);
				}
				else if (a.Count == 1)
				{
					if (ai != a[0])
						sort[AEntryInfo] = a[0];
				}
				else
				{
					if (ai != a)
						sort[AEntryInfo] = a;
				}
			}
		}
	}

	/// <summary>
	/// Indexes past the end of a count as ascending, which is what allows trailing true entries to
	/// be omitted.
	/// </summary>
	private bool AscendingGetItem(int index)
	{
		if (index >= a.Count)
			return true;

		return ((PdfBoolean)a[index].Direct).Value;
	}

	private void AscendingSetItem(int index, bool value)
	{
		// Setting the last stored entry to true removes it along with any true entries that become
		// trailing. Past the end of a, true needs no entry, while false is padded with true up to
		// index. Example: empty a, set index 2 to false, gives [true true false].
		if (index < a.Count)
		{
			if (value && index == a.Count - 1)
			{
				a.RemoveAt(a.Count - 1);
				while (a.Count > 0)
				{
					if (a[a.Count - 1] == PdfBoolean.True)
						a.RemoveAt(a.Count - 1);
					else
						break;
				}
			}
			else
			{
				a[index] = PdfBoolean.Create(value);
			}
		}
		else if (!value)
		{
			while (index > a.Count)
				a.Add(PdfBoolean.True);

			a.Add(PdfBoolean.False);
		}
	}

	private void AscendingInsertItem(int index, bool value)
	{
		// Inserting true exactly at the end of a is skipped because it is implied. Any other
		// insert within a adds an entry so later directions stay aligned with their keys.
		if (index <= a.Count)
		{
			if (!value || index != a.Count)
				a.Insert(index, PdfBoolean.Create(value));
		}
		else if (!value)
		{
			while (index > a.Count)
				a.Add(PdfBoolean.True);

			a.Add(PdfBoolean.False);
		}
	}

	private void AscendingRemoveItem(int index)
	{
		// An index past the end of a held an implied true, so nothing is removed there. Otherwise
		// the entry goes and any newly trailing true entries are stripped.
		if (index < a.Count)
		{
			a.RemoveAt(index);
			while (a.Count > 0)
			{
				if (a[a.Count - 1] == PdfBoolean.True)
					a.RemoveAt(a.Count - 1);
				else
					break;
			}
		}
	}

	/// <summary>
	/// Walks s with its own enumerator and counts positions in index, so each key can be paired
	/// with its direction from a; Reset restarts both.
	/// </summary>
	public struct Enumerator : IEnumerator<PdfPortfolioSortLevel>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPortfolioSortLevelCollection collection;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray.Enumerator sEnumerator;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		internal Enumerator(PdfPortfolioSortLevelCollection collection)
		{
			this.collection = collection;
			sEnumerator = collection.s.GetEnumerator();
			index = -1;
		}

		public PdfPortfolioSortLevel Current => new((PdfName)sEnumerator.Current.Direct, collection.AscendingGetItem(index));

		public bool MoveNext()
		{
			if (sEnumerator.MoveNext())
			{
				index++;
				return true;
			}

			return false;
		}

		public void Dispose()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current => new PdfPortfolioSortLevel((PdfName)((PdfBasicObject)((IEnumerator)sEnumerator).Current!).Direct, collection.AscendingGetItem(index));

		void IEnumerator.Reset()
		{
			((IEnumerator)sEnumerator).Reset();
			index = -1;
		}
	}
}
