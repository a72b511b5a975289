/*
 * Keeps a private list of TItem and mirrors each change into a shared owner list that may also
 * hold other TOwner entries. Reads, counting and enumeration use only the private list. Adds,
 * inserts, removals and the move methods update both lists and try to keep the items in the same
 * relative order in each. Changes made to the owner list from elsewhere do not reach the private
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class SyncedList<TItem, TOwner> : IList<TItem>
	where TItem : TOwner
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<TItem> items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<TOwner> owner;

	public SyncedList(
		IList<TOwner> owner)
	{
		this.items = new List<TItem>();
		this.owner = owner;
	}

	public TItem this[int index]
	{
		get => this.items[index];
		set
		{
			// The owner index is found before the replacement, because after it the old item can
			// no longer be looked up; the new item takes the same owner slot.
			int ownerIndex = this.owner.IndexOf(this.items[index]);
			this.items[index] = value;
			this.owner[ownerIndex] = value;
		}
	}

	public int Count
		=> this.items.Count;

	public bool IsReadOnly
		=> this.items.IsReadOnly;

	public void Add(
		TItem item)
	{
		this.items.Add(item);
		this.owner.Add(item);
	}

	public void Clear()
	{
		// Only this list's items are removed from the owner, and other owner entries stay.
		foreach (var item in this.items)
			this.owner.Remove(item);

		this.items.Clear();
	}

	public bool Contains(
		TItem item)
		=> this.items.Contains(item);

	public void CopyTo(
		TItem[] array,
		int arrayIndex)
		=> this.items.CopyTo(array, arrayIndex);

	public IEnumerator<TItem> GetEnumerator()
		=> this.items.GetEnumerator();

	public int IndexOf(
		TItem item)
		=> this.items.IndexOf(item);

	public void Insert(
		int index,
		TItem item)
	{
		bool atEnd = index == this.items.Count;
		this.items.Insert(index, item);

		// With no neighbours to line up against, the first item is appended to the owner.
		if (this.items.Count == 1)
		{
			this.owner.Add(item);
			return;
		}

		if (atEnd)
		{
			this.owner.Insert(this.owner.Count, item);
			return;
		}

		if (index == 0)
		{
			this.owner.Insert(0, item);
			return;
		}

		// The new item goes just before its successor in the owner: items [A, C], owner [A, X, C]
		// and Insert(1, B) give owner [A, X, B, C].
		var next = this.items[index + 1];
		int ownerIndex = this.owner.IndexOf(next);
		this.owner.Insert(ownerIndex, item);
	}

	public bool Remove(
		TItem item)
	{
		bool removed = this.items.Remove(item);

		if (removed)
			this.owner.Remove(item);

		return removed;
	}

	public void RemoveAt(
		int index)
	{
		var item = this.items[index];
		this.items.RemoveAt(index);
		this.owner.Remove(item);
	}

	public void MoveToEnd(
		TItem item)
	{
		int ownerIndex = this.owner.IndexOf(item);
		// If the item is already last in the owner, nothing moves, not even in the private list.
		if (ownerIndex == -1 || ownerIndex == this.owner.Count - 1)
			return;

		this.owner.RemoveAt(ownerIndex);
		this.owner.Add(item);

		int itemIndex = this.items.IndexOf(item);
		if (itemIndex == -1 || itemIndex == this.items.Count - 1)
			return;

		this.items.RemoveAt(itemIndex);
		this.items.Add(item);
	}

	public void MoveAfter(
		TItem item)
	{
		int ownerIndex = this.owner.IndexOf(item);
		if (ownerIndex == -1 || ownerIndex == this.owner.Count - 1)
			return;

		var next = this.owner[ownerIndex + 1];
		this.owner.RemoveAt(ownerIndex);
		this.owner.Insert(ownerIndex + 1, item);

		// The private list is reordered only when the element just passed in the owner also
		// belongs to it.
		if (!(next is TItem nextItem) || this.items.IndexOf(nextItem) == -1)
			return;

		int itemIndex = this.items.IndexOf(item);
		if (itemIndex == -1 || itemIndex == this.items.Count - 1)
			return;

		this.items.RemoveAt(itemIndex);
		this.items.Insert(itemIndex + 1, item);
	}

	public void MoveToStart(
		TItem item)
	{
		int ownerIndex = this.owner.IndexOf(item);
		if (ownerIndex <= 0)
			return;

		this.owner.RemoveAt(ownerIndex);
		this.owner.Insert(0, item);

		int itemIndex = this.items.IndexOf(item);
		if (itemIndex <= 0)
			return;

		this.items.RemoveAt(itemIndex);
		this.items.Insert(0, item);
	}

	public void MoveBefore(
		TItem item)
	{
		int ownerIndex = this.owner.IndexOf(item);
		if (ownerIndex <= 0)
			return;

		var previous = this.owner[ownerIndex - 1];
		this.owner.RemoveAt(ownerIndex);
		this.owner.Insert(ownerIndex - 1, item);

		if (!(previous is TItem previousItem) || this.items.IndexOf(previousItem) == -1)
			return;

		int itemIndex = this.items.IndexOf(item);
		if (itemIndex <= 0)
			return;

		this.items.RemoveAt(itemIndex);
		this.items.Insert(itemIndex - 1, item);
	}

	public void Shift(
		TItem item,
		int offset)
	{
		if (offset == 0)
			return;

		int ownerIndex = this.owner.IndexOf(item);
		if (ownerIndex == -1 || (ownerIndex == 0 && offset < 0) || (ownerIndex == this.owner.Count - 1 && offset > 0))
			return;

		// A target at or beyond either end falls back to MoveToStart or MoveToEnd.
		if (ownerIndex + offset <= 0)
		{
			this.MoveToStart(item);
			return;
		}

		if (ownerIndex + offset >= this.owner.Count - 1)
		{
			this.MoveToEnd(item);
			return;
		}

		this.owner.RemoveAt(ownerIndex);
		this.owner.Insert(ownerIndex + offset, item);

		int itemIndex = this.items.IndexOf(item);
		if (itemIndex == -1)
			return;

		// Counts how many of the passed-over owner entries belong to this list, read at their new
		// positions. For owner [A, X, B, C], items [A, B, C] and Shift(A, 2), the owner becomes
		// [X, B, A, C]; A passes X and B, so itemOffset is 1 and the items become [B, A, C].
		int itemOffset = 0;

		if (offset > 0)
		{
			for (int i = ownerIndex; i < ownerIndex + offset; i++)
				if (this.owner[i] is TItem other && this.items.IndexOf(other) != -1)
					itemOffset++;
		}
		else
		{
			for (int i = ownerIndex; i > ownerIndex + offset; i--)
				if (this.owner[i] is TItem other && this.items.IndexOf(other) != -1)
					itemOffset--;
		}

		this.items.RemoveAt(itemIndex);
		this.items.Insert(itemIndex + itemOffset, item);
	}

	IEnumerator IEnumerable.GetEnumerator()
		=> ((IEnumerable)this.items).GetEnumerator();
}
