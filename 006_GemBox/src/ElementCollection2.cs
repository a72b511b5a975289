/*
 * Holds a list of document elements, keeps each element's back-reference to this collection in
 * step with membership, and caches index ranges for culture-based lookups. Every mutator calls
 * EnsureEditable first, which requires an owner and calls its OnChanging. Insert and the indexer
 * setter also run ValidateElement before changing the list, and any change that can shift elements
 * or cultures ends by calling InvalidateIndex. GetRanges rebuilds the cached ranges on demand, and
 * FindElementInRanges searches the elements those ranges cover. Membership is decided by the
 * element's stored collection rather than by scanning the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<DocumentElement>))]
internal sealed class ElementCollection2 : IList<DocumentElement>, IList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly DocumentModel2 owner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly List<DocumentElement> elements;

	/// <summary>
	/// Maps each distinct non-null culture among the elements to its run array. It is null until
	/// GetRanges first needs it and is reset by InvalidateIndex.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Dictionary<CultureKey, ushort[]>? rangesByCulture;
	/// <summary>
	/// Runs built with a null culture; GetRanges returns these when the culture is null or none of
	/// its fallbacks is in the map.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	ushort[]? allRanges;

	internal ElementCollection2(DocumentModel2 owner, List<DocumentElement> elements)
	{
		this.owner = owner;
		this.elements = elements;

		// Attaches every supplied element so that Contains and IndexOf recognise it.
		for (int i = 0; i < this.elements.Count; i++)
			this.elements[i].SetCollection(this);
	}

	/// <summary>
	/// Shared instance with no owner. EnsureEditable throws for it, so every mutation fails, and
	/// IsReadOnly reports true.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly ElementCollection2 Empty = new(null!, new List<DocumentElement>() { });

	#region IList<DocumentElement>

	public bool IsReadOnly => owner?.GetSettings().IsReadOnly() ?? true;

	public int Count => elements.Count;

	public DocumentElement this[int index]
	{
		get => elements[index];
		// The old element is detached before the new one is attached. The cached runs hold only
		// positions grouped by culture, so they are dropped only when the culture reference
		// actually changes.
		set
		{
			EnsureEditable();
			ValidateElement(value);

			var previous = elements[index];
			previous.SetCollection(null);

			elements[index] = value;
			value.SetCollection(this);

			if (!ReferenceEquals(value.GetCulture(), previous.GetCulture()))
				InvalidateIndex();
		}
	}

	/// <summary>
	/// Constant-time check of the element's back-reference; a null element gives null, which never
	/// equals this.
	/// </summary>
	public bool Contains(DocumentElement element) => ReferenceEquals(element?.GetCollection(), this);

	public int IndexOf(DocumentElement element) => Contains(element) ? elements.IndexOf(element) : -1;

	public void Insert(int index, DocumentElement element)
	{
		EnsureEditable();
		ValidateElement(element);

		// Keeps the count below ushort.MaxValue so every start and end position fits in a ushort
		// run entry. With a count of 65533 the insert succeeds and gives 65534; at 65534 the check
		// 65535 >= 65535 throws.
		if (elements.Count + 1 >= ushort.MaxValue)
			throw new InvalidOperationException(ResourceStrings.GetString(-1865145972));

		elements.Insert(index, element);
		element.SetCollection(this);

		InvalidateIndex();
	}

	public void Add(DocumentElement element) => Insert(Count, element);

	public void RemoveAt(int index)
	{
		EnsureEditable();

		// Detached before removal so the element can be validated into another collection later.
		elements[index].SetCollection(null);
		elements.RemoveAt(index);

		InvalidateIndex();
	}

	public bool Remove(DocumentElement element)
	{
		// Returns false for null or for an element of another collection without touching the
		// list.
		int index = IndexOf(element);

		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}

		return false;
	}

	public void Clear()
	{
		EnsureEditable();

		// Every element is detached, because ValidateElement rejects elements that still report a
		// collection.
		for (int i = 0; i < elements.Count; i++)
			elements[i].SetCollection(null);

		elements.Clear();

		InvalidateIndex();
	}

	public void CopyTo(DocumentElement[] array, int arrayIndex) => elements.CopyTo(array, arrayIndex);

	public IEnumerator<DocumentElement> GetEnumerator() => elements.GetEnumerator();

	internal void InvalidateIndex()
	{
		rangesByCulture = null;
		allRanges = null;
	}

	/// <summary>
	/// Fallbacks are tried in order. The loop stops at the first one with an empty name, so that
	/// fallback and any after it are never looked up.
	/// </summary>
	internal ushort[] GetRanges(CultureKey? culture)
	{
		if (culture is not null)
		{
			rangesByCulture ??= BuildRanges(elements);

			foreach (var candidate in culture.GetFallbacks())
			{
				if (candidate.GetName().Length == 0)
					break;

				if (rangesByCulture.TryGetValue(candidate, out var ranges))
					return ranges;
			}
		}

		return allRanges ??= BuildRanges(elements, null);
	}

	/// <summary>
	/// ranges holds half-open [start, end) pairs. The first element in run order for which
	/// IsMatch(value) is true is returned, or null if none matches.
	/// </summary>
	internal DocumentElement? FindElementInRanges(ushort[] ranges, int value)
	{
		for (int range = 0; range < ranges.Length; range += 2)
		{
			ushort start = ranges[range];

			for (int end = ranges[range + 1], i = start; i < end; i++)
			{
				var element = elements[i];
				if (element.IsMatch(value))
					return element;
			}
		}

		return null;
	}

	/// <summary>
	/// Groups consecutive matching elements into half-open runs. For cultures A,A,B,A and culture
	/// A: i=0 adds 0, the inner loop stops at 2 and adds 2, then i=3 adds 3 and 4, giving
	/// [0,2,3,4].
	/// </summary>
	static ushort[] BuildRanges(List<DocumentElement> list, CultureKey? culture)
	{
		var ranges = new List<ushort>(3 * 2);

		for (int i = 0; i < list.Count; i++)
		{
			if (DocumentElement.MatchesCulture(list[i].GetCulture(), culture))
			{
				ranges.Add((ushort)i);

				for (++i; i < list.Count && DocumentElement.MatchesCulture(list[i].GetCulture(), culture); i++) ;

				ranges.Add((ushort)i);
			}
		}

		return ranges.ToArray();
	}

	/// <summary>
	/// Builds the per-culture run array once for each distinct non-null culture, in order of first
	/// appearance.
	/// </summary>
	static Dictionary<CultureKey, ushort[]> BuildRanges(List<DocumentElement> list)
	{
		var result = new Dictionary<CultureKey, ushort[]>();

		for (int i = 0; i < list.Count; i++)
		{
			var culture = list[i].GetCulture();
			if (culture is not null && !result.ContainsKey(culture))
				result.Add(culture, BuildRanges(list, culture));
		}

		return result;
	}

	internal void EnsureEditable()
	{
		if (owner is null)
			throw new NotSupportedException(ResourceStrings.GetString(-1865142676));

		owner.OnChanging();
	}

	/// <summary>
	/// Rejects null, elements with empty text, and elements already in any collection, including
	/// this one, so no element is listed twice.
	/// </summary>
	internal static void ValidateElement(DocumentElement element)
	{
		ArgumentValidator.NotNull(element, ResourceStrings.GetString(-1865273197));

		if (string.IsNullOrEmpty(element.GetText()))
			throw new ArgumentException(ResourceStrings.GetString(-1865145914));

		if (element.GetCollection() is not null)
			throw new ArgumentException();
	}

	#endregion


	#region IList

	bool IList.IsFixedSize => IsReadOnly;

	object? IList.this[int index]
	{
		get => this[index];
		set => this[index] = (DocumentElement)value!;
	}

	bool IList.Contains(object? value) => value is DocumentElement element && Contains(element);

	int IList.IndexOf(object? value) => value is DocumentElement element ? IndexOf(element) : -1;

	void IList.Insert(int index, object? value) => Insert(index, (DocumentElement)value!);

	/// <summary>
	/// Add always appends, so the new index is Count - 1.
	/// </summary>
	int IList.Add(object? value)
	{
		Add((DocumentElement)value!);
		return Count - 1;
	}

	void IList.Remove(object? value) => Remove((DocumentElement)value!);

	#endregion


	#region ICollection

	bool System.Collections.ICollection.IsSynchronized => false;

	/// <summary>
	/// Returns null.
	/// </summary>
	object? System.Collections.ICollection.SyncRoot => null!;

	void System.Collections.ICollection.CopyTo(System.Array array, int index) => ((System.Collections.ICollection)elements).CopyTo(array, index);

	#endregion


	#region IEnumerable

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

	#endregion

}
