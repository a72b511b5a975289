/*
 * Keeps a doubly linked list whose links live inside the LinkedNode2 items themselves, and tracks
 * head, tail and count. Every insert or removal rewires the neighbours of the affected node and
 * moves head or tail when the node sits at an end. Contains and Remove walk forward from the head,
 * so their cost grows with the length of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class LinkedNodeList : ICollection<LinkedNode2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int count;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LinkedNode2 head;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LinkedNode2 tail;

	public int Count => count;

	private void SetCount(int value)
	{
		count = value;
	}

	public LinkedNode2 GetHead()
	{
		return head;
	}

	private void SetHead(LinkedNode2 node)
	{
		head = node;
	}

	public LinkedNode2 GetTail()
	{
		return tail;
	}

	private void SetTail(LinkedNode2 node)
	{
		tail = node;
	}

	bool ICollection<LinkedNode2>.IsReadOnly => false;

	/// <summary>
	/// Compares items with Equals from the head forward and stops at the first match;
	/// ArgumentValidator rejects a null item.
	/// </summary>
	public bool Contains(LinkedNode2 item)
	{
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));
		LinkedNode2 node = GetHead();
		while (node != null)
		{
			if (node.Equals(item))
			{
				break;
			}
			node = node.__n35cbf3ce8faec655a0991b97();
		}
		return (node != null);
	}

	public void Add(LinkedNode2 item)
	{
		InsertAfter(GetTail(), item);
	}

	/// <summary>
	/// A null previous means appending after the current tail; on an empty list the node becomes
	/// both head and tail. The node takes its links from previous before previous is pointed at it.
	/// </summary>
	public void InsertAfter(LinkedNode2 previous, LinkedNode2 node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1865053052));
		}
		if (previous == null && GetTail() != null)
		{
			previous = GetTail();
		}
		node.__nfa88c31a99f0d9aeb3265c33(previous);
		if (previous != null)
		{
			node.__ne6964c75a2b4fffc1e24d8eb(previous.__n35cbf3ce8faec655a0991b97());
			if (previous.__n35cbf3ce8faec655a0991b97() != null)
			{
				previous.__n35cbf3ce8faec655a0991b97().__nfa88c31a99f0d9aeb3265c33(node);
			}
			else
			{
				SetTail(node);
			}
			previous.__ne6964c75a2b4fffc1e24d8eb(node);
		}
		else
		{
			node.__ne6964c75a2b4fffc1e24d8eb(null);
			SetTail(node);
			SetHead(node);
		}
		SetCount(Count + 1);
	}

	/// <summary>
	/// Works as the mirror of InsertAfter: a null next means prepending before the current head.
	/// </summary>
	public void InsertBefore(LinkedNode2 next, LinkedNode2 node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1865053047));
		}
		if (next == null && GetHead() != null)
		{
			next = GetHead();
		}
		node.__ne6964c75a2b4fffc1e24d8eb(next);
		if (next != null)
		{
			node.__nfa88c31a99f0d9aeb3265c33(next.__nf4a530afd41388990ad889f7());
			if (next.__nf4a530afd41388990ad889f7() != null)
			{
				next.__nf4a530afd41388990ad889f7().__ne6964c75a2b4fffc1e24d8eb(node);
			}
			else
			{
				SetHead(node);
			}
			next.__nfa88c31a99f0d9aeb3265c33(node);
		}
		else
		{
			node.__nfa88c31a99f0d9aeb3265c33(null);
			SetTail(node);
			SetHead(node);
		}
		SetCount(Count + 1);
	}

	/// <summary>
	/// Returns false for null or for a node that Contains does not find, so links change only for
	/// members of this list.
	/// </summary>
	public bool Remove(LinkedNode2 item)
	{
		if (item == null || !Contains(item))
		{
			return false;
		}
		return RemoveNode(item);
	}

	/// <summary>
	/// Does not check membership. It assumes the node belongs to this list, joins its two
	/// neighbours, moves head or tail when the node was at an end, clears the node's own links and
	/// decrements count.
	/// </summary>
	public bool RemoveNode(LinkedNode2 node)
	{
		if (node == null)
		{
			return false;
		}
		if (node.__nf4a530afd41388990ad889f7() != null)
		{
			node.__nf4a530afd41388990ad889f7().__ne6964c75a2b4fffc1e24d8eb(node.__n35cbf3ce8faec655a0991b97());
		}
		else
		{
			SetHead(node.__n35cbf3ce8faec655a0991b97());
		}
		if (node.__n35cbf3ce8faec655a0991b97() != null)
		{
			node.__n35cbf3ce8faec655a0991b97().__nfa88c31a99f0d9aeb3265c33(node.__nf4a530afd41388990ad889f7());
		}
		else
		{
			SetTail(node.__nf4a530afd41388990ad889f7());
		}
		node.__nfa88c31a99f0d9aeb3265c33(null);
		node.__ne6964c75a2b4fffc1e24d8eb(null);
		SetCount(Count - 1);
		return true;
	}

	/// <summary>
	/// Walks back from the tail, clearing each node's forward link and its successor's backward
	/// link, so every node ends up with both links null.
	/// </summary>
	public void Clear()
	{
		while (GetTail() != null)
		{
			if (GetTail().__n35cbf3ce8faec655a0991b97() != null)
			{
				GetTail().__n35cbf3ce8faec655a0991b97().__nfa88c31a99f0d9aeb3265c33(null);
			}
			GetTail().__ne6964c75a2b4fffc1e24d8eb(null);
			SetTail(GetTail().__nf4a530afd41388990ad889f7());
		}
		SetHead(null);
		SetTail(null);
		SetCount(0);
	}

	public void CopyTo(LinkedNode2[] array, int index)
	{
		ArgumentValidator.NotNull(array, ResourceStrings.GetString(-1865303870));
		LinkedNode2 node = GetHead();
		while (node != null)
		{
			array[index] = node;
			node = node.__n35cbf3ce8faec655a0991b97();
			index++;
		}
	}

	/// <summary>
	/// Follows forward links lazily, so removing the current node during a loop clears its links
	/// and ends the loop early.
	/// </summary>
	public IEnumerator<LinkedNode2> GetEnumerator()
	{
		for (var i = GetHead(); i != null; i = i.__n35cbf3ce8faec655a0991b97())
			yield return i;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Walks backward from node and adds __n566a597b54bce63ae96c3bee() of each earlier node,
	/// leaving out node itself. For example, earlier values 2 and 3 give 5, and the head gives 0.
	/// </summary>
	public static int SumChildCounts(LinkedNode2 node)
	{
		int total = 0;
		while (node.__nf4a530afd41388990ad889f7() != null)
		{
			total += node.__nf4a530afd41388990ad889f7().__n566a597b54bce63ae96c3bee();
			node = node.__nf4a530afd41388990ad889f7();
		}
		return total;
	}
}
