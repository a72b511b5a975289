/*
 * Presents the flat number list from abuy() as Point2D pairs, with X at even positions and Y right
 * after. Each change calls the optional changed callback, and removing the last pair or clearing
 * sets the adapter's state to null. Source and the key conversions throw NotSupportedException.
 */
using System;
using System.Diagnostics;

internal sealed partial class PairCollection : EntryCollectionBase<Point2D>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ListAdapterBase adapter;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Action changed;

	internal PairCollection(ListAdapterBase cell, Action action = null) : base(null)
	{
		adapter = cell;
		changed = action;
	}

	internal override ListAdapterBase __n8e2bafcffe120e25bea5f599() => adapter;

	internal override DataSource2 Source => throw new NotSupportedException();

	internal override PdfArray CreateSnapshot() => adapter.GetState();

	private protected override int PairCount()
	{
		var collection = abuy();
		// A null list counts as zero pairs; integer division ignores an odd trailing number.
		return collection == null ? 0 : collection.Count / 2;
	}

	private protected override int ComputeOwnerCount()
	{
		return adapter.GetState()?.cptc() ?? 0;
	}

	private protected override Point2D GetPairAt(int index)
	{
		if (index < 0 || index >= PairCount()) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864697653), index, StringFormatter.amem(0, PairCount() - 1));

		var collection = abuy();
		// Pair 3 occupies list elements 6 and 7.
		index *= 2;
		return new Point2D(collection[index], collection[index + 1]);
	}

	private protected override void SetPairAt(int index, Point2D value)
	{
		if (index < 0 || index >= PairCount()) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864696016), index, StringFormatter.amem(0, PairCount() - 1));

		var collection = abuy();
		index *= 2;
		collection[index] = value.X();
		collection[index + 1] = value.Y();
		changed?.Invoke();
	}

	private protected override void InsertPairAt(int index, Point2D value)
	{
		if (index < 0 || index > PairCount()) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864696027), index, StringFormatter.amem(0, PairCount()));

		// Uses abuz rather than abuy; X goes in first so the two values land at index and index +
		// 1.
		var collection = abuz();
		index *= 2;
		collection.Insert(index, value.X());
		collection.Insert(index + 1, value.Y());
		changed?.Invoke();
	}

	private protected override void RemovePairAt(int index)
	{
		var collection = abuy();

		if (collection != null)
		{
			index *= 2;
			// Removing Y first leaves X's position unchanged for the second removal.
			collection.RemoveAt(index + 1);
			collection.RemoveAt(index);
			
			if (collection.Count == 0)
				adapter.SetState(null);

			changed?.Invoke();
		}
	}

	private protected override void ClearPairs()
	{
		var collection = abuy();

		if (collection != null)
		{
			collection.Clear();
			__n8e2bafcffe120e25bea5f599().SetState(null);
			changed?.Invoke();
		}
	}

	private protected override int FindPairIndex(Point2D item)
	{
		// Linear search using Point2D.Equals; returns -1 when absent.
		for (int i = 0; i < PairCount(); ++i) if (item.Equals(GetPairAt(i))) return i;
		return -1;
	}

	private protected override Point2D PairFromItem(Operand key) => throw new NotSupportedException();

	private protected override Operand ItemFromPair(Point2D item) => throw new NotSupportedException();
}
