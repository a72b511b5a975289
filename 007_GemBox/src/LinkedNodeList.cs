/*
 * A doubly linked list of HeaderItem nodes, where each node stores its own previous and next
 * links, with head, tail and count kept here. It can be enumerated and changed in place. Each
 * insert and remove updates the neighbours' links, the head or tail, and the count together.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class LinkedNodeList : ICollection<HeaderItem>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int count;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HeaderItem head;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HeaderItem tail;

	public int Count => count;

	private void SetCount(int value) => count = value;

	public HeaderItem GetHead() => head;

	private void SetHead(HeaderItem value) => head = value;

	public HeaderItem GetTail() => tail;

	private void SetTail(HeaderItem value) => tail = value;

	bool ICollection<HeaderItem>.IsReadOnly => false;

	/// <summary>
	/// Walks from the head using Equals, so it costs time in proportion to the list length, and it
	/// throws on a null item.
	/// </summary>
	public bool Contains(HeaderItem item)
	{
		Guard.ThrowIfNull(item, nameof(item));

		var currentItem = GetHead();
		while (currentItem != null && !currentItem.Equals(item))
			currentItem = currentItem.GetNext();

		return currentItem != null;
	}

	public void Add(HeaderItem item)
	{
		InsertAfter(GetTail(), item);
	}

	/// <summary>
	/// A null reference item appends at the tail; if the list is empty, the item becomes both head
	/// and tail. The item's own links are overwritten, so it must not still be linked into a list.
	/// </summary>
	public void InsertAfter(HeaderItem referenceItem, HeaderItem item)
	{
		if (item == null)
			throw new System.ArgumentNullException(nameof(item));

		if (referenceItem == null && GetTail() != null)
			referenceItem = GetTail();

		item.SetPrevious(referenceItem);
		if (referenceItem != null)
		{
			item.SetNext(referenceItem.GetNext());
			if (referenceItem.GetNext() != null)
				referenceItem.GetNext().SetPrevious(item);
			else
				SetTail(item);
			referenceItem.SetNext(item);
		}
		else
		{
			item.SetNext(null);
			SetTail(item);
			SetHead(item);
		}

		var count = Count;
		SetCount(count + 1);
	}

	/// <summary>
	/// The mirror of InsertAfter: a null reference item inserts at the head, and in an empty list
	/// the item becomes the only node.
	/// </summary>
	public void InsertBefore(HeaderItem referenceItem, HeaderItem item)
	{
		if (item == null)
			throw new System.ArgumentNullException(nameof(item));

		if (referenceItem == null && GetHead() != null)
			referenceItem = GetHead();

		item.SetNext(referenceItem);
		if (referenceItem != null)
		{
			item.SetPrevious(referenceItem.GetPrevious());
			if (referenceItem.GetPrevious() != null)
				referenceItem.GetPrevious().SetNext(item);
			else
				SetHead(item);
			referenceItem.SetPrevious(item);
		}
		else
		{
			item.SetPrevious(null);
			SetTail(item);
			SetHead(item);
		}

		var count = Count;
		SetCount(count + 1);
	}

	/// <summary>
	/// Checks membership first, so a node from another list is not unlinked and the count does not
	/// drop wrongly.
	/// </summary>
	public bool Remove(HeaderItem item)
	{
		if (item == null || !Contains(item))
			return false;

		return RemoveNode(item);
	}

	/// <summary>
	/// Does not check membership: it assumes the item is in this list, rewires its neighbours, the
	/// head and the tail, and always lowers the count.
	/// </summary>
	public bool RemoveNode(HeaderItem item)
	{
		if (item == null)
			return false;

		if (item.GetPrevious() != null)
			item.GetPrevious().SetNext(item.GetNext());
		else
			SetHead(item.GetNext());

		if (item.GetNext() != null)
			item.GetNext().SetPrevious(item.GetPrevious());
		else
			SetTail(item.GetPrevious());

		item.SetPrevious(null);
		item.SetNext(null);

		var count = Count;
		SetCount(count - 1);

		return true;
	}

	public void Clear()
	{
		// Unlinks the nodes from the tail backward so that no removed item keeps links to its
		// neighbours.
		while (GetTail() != null)
		{
			if (GetTail().GetNext() != null)
				GetTail().GetNext().SetPrevious(null);

			GetTail().SetNext(null);
			SetTail(GetTail().GetPrevious());
		}

		SetHead(null);
		SetTail(null);
		SetCount(0);
	}

	public void CopyTo(HeaderItem[] array, int arrayIndex)
	{
		Guard.ThrowIfNull(array, nameof(array));

		var currentItem = GetHead();

		while (currentItem != null)
		{
			// There is no length check beforehand; an array that is too short fails on the indexer
			// once its end is passed.
			array[arrayIndex] = currentItem;

			currentItem = currentItem.GetNext();
			arrayIndex++;
		}
	}

	public System.Collections.Generic.IEnumerator<HeaderItem> GetEnumerator()
	{
		var currentItem = GetHead();
		while (currentItem != null)
		{
			yield return currentItem;

			currentItem = currentItem.GetNext();
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Sums the lengths of all nodes before the given one, not counting the node itself. With
	/// lengths 3, 5 and 2, starting from the third node gives 8.
	/// </summary>
	public static int SumWeightsFrom(HeaderItem currentItem)
	{
		var size = 0;

		while (currentItem.GetPrevious() != null)
		{
			size += currentItem.GetPrevious().GetLength();
			currentItem = currentItem.GetPrevious();
		}

		return size;
	}
}
