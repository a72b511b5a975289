/*
 * Keeps nodes in a doubly linked ring where head starts every walk and head.Previous is the tail,
 * so appending and prepending both come down to linking a node just before head. Every insertion
 * goes through LinkBefore or InitializeWith, which raise count and version. Remove unlinks a node
 * and hands it to Detach. Enumerator2 records version and throws once the list changes under it.
 * The base collection's remove and clear paths throw NotSupportedException, leaving Remove as the
 * only way to unlink. Membership is read from the node's owner rather than by walking the ring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class CircularList<T> : ItemCollection3<T>, Border2 where T : CircularListNode<T>
{
	private T head;
	private int count;
	private int version;

	private protected CircularList()
	{
	}

	public int Count() => count;

	private protected sealed override int GetCountCore() => Count();

	/// <summary>
	/// Last2 is head, the first node a walk visits, and First2 is head.Previous, the tail.
	/// FirstItemCore and LastItemCore map onto them in that order.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T Last2 { get => head; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected sealed override T FirstItemCore { get => Last2; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T First2 { get => head == null ? default : head.Previous; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected sealed override T LastItemCore { get => First2; }

	/// <summary>
	/// On an empty list the node becomes a one-item ring. Otherwise linking it before head puts it
	/// at the tail, since head.Previous is the tail.
	/// </summary>
	public void AddLast(T node)
	{
		if (head == null)
		{
			InitializeWith(node);
			return;
		}

		LinkBefore(head, node);
	}

	public void Add4(T node)
	{
		AddLast(node);
	}

	private protected sealed override void AddCore(T node) => AddLast(node);

	/// <summary>
	/// Placing newNode before node.Next puts it right after node. The node must already be linked,
	/// and when it is the tail, newNode becomes the new tail.
	/// </summary>
	public void InsertAfter(T node, T newNode)
	{
		LinkBefore(node.Next, newNode);
	}

	public void AddFirst(T node)
	{
		if (head == null)
		{
			InitializeWith(node);
			return;
		}

		LinkBefore(head, node);
		// Moving head onto the node just linked at the tail makes it the first item.
		head = node;
	}

	public void InsertBefore(T node, T newNode)
	{
		LinkBefore(node, newNode);
		if (node == head)
		{
			head = newNode;
		}
	}

	private bool RemoveItem(T node)
	{
		throw new NotSupportedException();
	}

	private protected sealed override bool RemoveCore(T node) => RemoveItem(node);

	private void ClearItems()
	{
		throw new NotSupportedException();
	}

	private protected sealed override void ClearCore() => ClearItems();

	public bool Contains2(T node)
	{
		return node != null && ReferenceEquals(node.GetOwner(), this);
	}

	private protected sealed override bool ContainsCore(T node) => Contains2(node);

	/// <summary>
	/// Copies the list items into given array starting at given index.
	/// </summary>
	public void CopyTo(T[] array, int index)
	{
		T n = head;
		if (n != null)
		{
			do
			{
				array[index++] = n;
				n = n.Next;
			}
			while (n != head);
		}
	}

	private protected sealed override void CopyToCore(T[] array, int index) => CopyTo(array, index);

	private protected sealed override void CopyToArrayCore(Array array, int index) => CopyTo((T[])array, index);

	public Enumerator2 GetEnumerator3() => new Enumerator2(this);

	private protected sealed override IEnumerator<T> GetEnumeratorCore() => GetEnumerator3();

	private protected sealed override IEnumerator GetNonGenericEnumeratorCore() => GetEnumerator3();

	private void InitializeWith(T node)
	{
		PushFrontCore(node);
		node.Next = node;
		node.Previous = node;
		head = node;
		count++;
		version++;
	}

	/// <summary>
	/// Example: in ring A&lt;-&gt;B with head A, LinkBefore(A, C) sets C.Next=A, C.Previous=B,
	/// B.Next=C and A.Previous=C, giving the order A, B, C.
	/// </summary>
	private void LinkBefore(T node, T newNode)
	{
		PushFrontCore(newNode);
		newNode.Next = node;
		newNode.Previous = node.Previous;
		node.Previous.Next = newNode;
		node.Previous = newNode;
		count++;
		version++;
	}

	internal void Remove(T node)
	{
		// A node whose Next is itself is the only one, so head is cleared. Otherwise its
		// neighbours are spliced together and head advances if it was the removed node.
		if (node.Next == node)
		{
			head = default;
		}
		else
		{
			node.Next.Previous = node.Previous;
			node.Previous.Next = node.Next;
			if (head == node)
			{
				head = node.Next;
			}
		}

		Detach(node);
		count--;
		version++;
	}

	private void Detach(T node)
	{
		OnItemRemoved(node);
		node.Previous = default;
		node.Next = default;
	}

	public Border2 GetLastNode()
	{
		if (Count() <= 0)
		{
			return null;
		}

		return Last2.ToBorder();
	}

	public Border2 GetFirstNode()
	{
		if (Count() <= 0)
		{
			return null;
		}

		return First2.ToBorder();
	}

	/// <summary>
	/// Requires a non-empty list, since GetLastNode returns null when Count is zero.
	/// </summary>
	public object GetTarget()
	{
		return GetLastNode().GetTarget();
	}

	public object GetNode(bool fromFirst)
	{
		if (Count() == 0)
		{
			return null;
		}

		if (!fromFirst)
		{
			return GetLastNode().GetNode(false);
		}

		return GetFirstNode().GetNode(true);
	}

	public struct Enumerator2 : IEnumerator<T>, IEnumerator, IDisposable
	{
		private readonly CircularList<T> list;
		private readonly int version;
		private T next;
		private T current;

		internal Enumerator2(CircularList<T> list)
		{
			this.list = list;
			version = list.version;
			next = list.head;
			current = default;
		}

		public T Current
		{
			get { return current; }
		}

		public bool MoveNext()
		{
			if (version != list.version)
			{
				throw new InvalidOperationException();
			}

			if (next == null)
			{
				return false;
			}

			current = next;
			next = next.Next;
			// Reaching head again means the ring is done, so next is cleared and the following
			// MoveNext returns false.
			if (next == list.head)
			{
				next = default;
			}

			return true;
		}

		public void Dispose()
		{
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		void IEnumerator.Reset()
		{
			if (version != list.version)
			{
				throw new InvalidOperationException();
			}

			current = default;
			next = list.head;
		}
	}
}
