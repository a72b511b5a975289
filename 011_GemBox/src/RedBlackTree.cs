/*
 * Keeps DirectoryEntry nodes in a red-black binary search tree ordered by CompareTo; the parent,
 * child and color links live on the nodes. Insert walks down to an empty child slot and then runs
 * InsertCase1–5 to restore the coloring rules. Remove substitutes the in-order predecessor for a
 * node with two children, then runs DeleteCase1–6 before unlinking. Traversals are in-order, the
 * enumerator copies the nodes into a queue when it is created, and two handler lists, updated
 * without locks, announce insertions and value changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

internal sealed class RedBlackTree
{
	/// <summary>
	/// Snapshot enumerator: the in-order node list is copied at construction, so later tree changes
	/// are not seen. Current is valid only after MoveNext has returned true.
	/// </summary>
	internal sealed class NodeEnumerator : IEnumerator<DirectoryEntry>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index = -1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Queue<DirectoryEntry> nodes = new Queue<DirectoryEntry>();

		/// <summary>
		/// Queue has no indexer, so ElementAt walks from the front and each read costs time in
		/// proportion to index.
		/// </summary>
		public DirectoryEntry Current => nodes.ElementAt(index);

		object IEnumerator.Current => nodes.ElementAt(index);

		internal NodeEnumerator(RedBlackTree tree)
		{
			Action<DirectoryEntry> action = delegate(DirectoryEntry node)
			{
				nodes.Enqueue(node);
			};
			tree.ForEachNodeInternal(action);
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			index++;
			return index < nodes.Count;
		}

		public void Reset()
		{
			index = -1;
		}
	}

	private DirectoryEntry root;

	/// <summary>
	/// Invoked after an insert has rebalanced the tree; changed through AddNodeInserted and
	/// RemoveNodeInserted.
	/// </summary>
	private Action<DirectoryEntry> nodeInserted;

	/// <summary>
	/// Invoked only through RaiseValueChanged.
	/// </summary>
	private Action<DirectoryEntry, fgl> valueChanged;

	private static int indentStep = 15;

	public RedBlackTree()
	{
	}

	public RedBlackTree(DirectoryEntry root)
	{
		SetRoot(root);
	}

	public DirectoryEntry GetRoot()
	{
		return root;
	}

	public void SetRoot(DirectoryEntry node)
	{
		root = node;
	}

	/// <summary>
	/// Null children count as black, which lets the case checks read the colors of missing
	/// siblings, uncles and nephews.
	/// </summary>
	private static NodeColor GetColor(DirectoryEntry node)
	{
		if (node != null)
		{
			return node.__n43976bbc86a5f726cd9089d8();
		}
		return NodeColor.BLACK;
	}

	/// <summary>
	/// Returns the node equal to key, or null once the search passes an empty child slot.
	/// </summary>
	private DirectoryEntry FindNode(DirectoryEntry key)
	{
		DirectoryEntry node = GetRoot();
		while (node != null)
		{
			int num = key.CompareTo(node);
			if (num == 0)
			{
				return node;
			}
			if (num < 0)
			{
				node = node.__nfb019c3687327e8411f9eb1b();
			}
			else
			{
				node = node.__nb9e091f06e02b05d8a0fe09a();
			}
		}
		return node;
	}

	public bool TryFind(DirectoryEntry key, out DirectoryEntry found)
	{
		DirectoryEntry node = FindNode(key);
		if (node == null)
		{
			found = null;
			return false;
		}
		found = node;
		return true;
	}

	/// <summary>
	/// Puts newNode where oldNode hangs under its parent, or at the root, and links newNode back to
	/// that parent. The caller fixes oldNode's own links.
	/// </summary>
	private void ReplaceNode(DirectoryEntry oldNode, DirectoryEntry newNode)
	{
		if (oldNode.__nade9748c53ec478ac79e2076() == null)
		{
			SetRoot(newNode);
		}
		else if (oldNode == oldNode.__nade9748c53ec478ac79e2076().__nfb019c3687327e8411f9eb1b())
		{
			oldNode.__nade9748c53ec478ac79e2076().__n46bdbae5fae1c972818be3f1(newNode);
		}
		else
		{
			oldNode.__nade9748c53ec478ac79e2076().__n525790f5df7ec8a513d54726(newNode);
		}
		if (newNode != null)
		{
			newNode.__n694392652928752d0510606b(oldNode.__nade9748c53ec478ac79e2076());
		}
	}

	/// <summary>
	/// The right child takes node's place, its left subtree becomes node's right subtree, and node
	/// becomes its left child. Key order is kept, and node must have a right child.
	/// </summary>
	private void RotateLeft(DirectoryEntry node)
	{
		DirectoryEntry pivot = node.__nb9e091f06e02b05d8a0fe09a();
		ReplaceNode(node, pivot);
		node.__n525790f5df7ec8a513d54726(pivot.__nfb019c3687327e8411f9eb1b());
		if (pivot.__nfb019c3687327e8411f9eb1b() != null)
		{
			pivot.__nfb019c3687327e8411f9eb1b().__n694392652928752d0510606b(node);
		}
		pivot.__n46bdbae5fae1c972818be3f1(node);
		node.__n694392652928752d0510606b(pivot);
	}

	/// <summary>
	/// Mirror of RotateLeft; node must have a left child.
	/// </summary>
	private void RotateRight(DirectoryEntry node)
	{
		DirectoryEntry pivot = node.__nfb019c3687327e8411f9eb1b();
		ReplaceNode(node, pivot);
		node.__n46bdbae5fae1c972818be3f1(pivot.__nb9e091f06e02b05d8a0fe09a());
		if (pivot.__nb9e091f06e02b05d8a0fe09a() != null)
		{
			pivot.__nb9e091f06e02b05d8a0fe09a().__n694392652928752d0510606b(node);
		}
		pivot.__n525790f5df7ec8a513d54726(node);
		node.__n694392652928752d0510606b(pivot);
	}

	public void Insert(DirectoryEntry node)
	{
		// New nodes start red, so black heights stay unchanged and only red-red pairs need repair.
		node.__n144671eaf16727679f1d6908(NodeColor.RED);
		DirectoryEntry inserted = node;
		if (GetRoot() == null)
		{
			SetRoot(inserted);
		}
		else
		{
			DirectoryEntry current = GetRoot();
			while (true)
			{
				int num = node.CompareTo(current);
				if (num == 0)
				{
					// Equal keys are rejected, so the tree never holds duplicates.
					throw new NameBase("A node with the key '" + node.ToString() + "' already exists.");
				}
				if (num < 0)
				{
					if (current.__nfb019c3687327e8411f9eb1b() == null)
					{
						current.__n46bdbae5fae1c972818be3f1(inserted);
						break;
					}
					current = current.__nfb019c3687327e8411f9eb1b();
					continue;
				}
				if (current.__nb9e091f06e02b05d8a0fe09a() == null)
				{
					current.__n525790f5df7ec8a513d54726(inserted);
					break;
				}
				current = current.__nb9e091f06e02b05d8a0fe09a();
			}
			inserted.__n694392652928752d0510606b(current);
		}
		// Handlers run after rebalancing, so they see the final shape.
		InsertCase1(inserted);
		if (nodeInserted != null)
		{
			nodeInserted(inserted);
		}
	}

	/// <summary>
	/// A node without a parent becomes black. This also ends the upward repeat started by
	/// InsertCase3.
	/// </summary>
	private void InsertCase1(DirectoryEntry node)
	{
		if (node.__nade9748c53ec478ac79e2076() == null)
		{
			node.__n144671eaf16727679f1d6908(NodeColor.BLACK);
		}
		else
		{
			InsertCase2(node);
		}
	}

	private void InsertCase2(DirectoryEntry node)
	{
		// A black parent means there is no red-red pair, so nothing more is done.
		if (GetColor(node.__nade9748c53ec478ac79e2076()) != NodeColor.BLACK)
		{
			InsertCase3(node);
		}
	}

	/// <summary>
	/// The parent is red here, so it is not the root and a grandparent exists. With a red uncle,
	/// parent and uncle turn black and the grandparent red, then repair repeats from the
	/// grandparent.
	/// </summary>
	private void InsertCase3(DirectoryEntry node)
	{
		if (GetColor(node.__n36517daeba972c74c3dc3b23()) == NodeColor.RED)
		{
			node.__nade9748c53ec478ac79e2076().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			node.__n36517daeba972c74c3dc3b23().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			node.__na23f13697d312dde47010493().__n144671eaf16727679f1d6908(NodeColor.RED);
			InsertCase1(node.__na23f13697d312dde47010493());
		}
		else
		{
			InsertCase4(node);
		}
	}

	/// <summary>
	/// The uncle is black. An inner grandchild (right of a left parent, or left of a right parent)
	/// is rotated to the outside. Node then names the former parent, now the lower node of the red
	/// pair.
	/// </summary>
	private void InsertCase4(DirectoryEntry node)
	{
		if (node == node.__nade9748c53ec478ac79e2076().__nb9e091f06e02b05d8a0fe09a() && node.__nade9748c53ec478ac79e2076() == node.__na23f13697d312dde47010493().__nfb019c3687327e8411f9eb1b())
		{
			RotateLeft(node.__nade9748c53ec478ac79e2076());
			node = node.__nfb019c3687327e8411f9eb1b();
		}
		else if (node == node.__nade9748c53ec478ac79e2076().__nfb019c3687327e8411f9eb1b() && node.__nade9748c53ec478ac79e2076() == node.__na23f13697d312dde47010493().__nb9e091f06e02b05d8a0fe09a())
		{
			RotateRight(node.__nade9748c53ec478ac79e2076());
			node = node.__nb9e091f06e02b05d8a0fe09a();
		}
		InsertCase5(node);
	}

	/// <summary>
	/// Outer grandchild: the parent turns black and the grandparent red, then a rotation at the
	/// grandparent lifts the parent into its place.
	/// </summary>
	private void InsertCase5(DirectoryEntry node)
	{
		node.__nade9748c53ec478ac79e2076().__n144671eaf16727679f1d6908(NodeColor.BLACK);
		node.__na23f13697d312dde47010493().__n144671eaf16727679f1d6908(NodeColor.RED);
		if (node == node.__nade9748c53ec478ac79e2076().__nfb019c3687327e8411f9eb1b() && node.__nade9748c53ec478ac79e2076() == node.__na23f13697d312dde47010493().__nfb019c3687327e8411f9eb1b())
		{
			RotateRight(node.__na23f13697d312dde47010493());
		}
		else
		{
			RotateLeft(node.__na23f13697d312dde47010493());
		}
	}

	/// <summary>
	/// Rightmost node of a subtree; applied to a left subtree, it gives the in-order predecessor.
	/// </summary>
	private static DirectoryEntry MaximumNode(DirectoryEntry node)
	{
		while (node.__nb9e091f06e02b05d8a0fe09a() != null)
		{
			node = node.__nb9e091f06e02b05d8a0fe09a();
		}
		return node;
	}

	/// <summary>
	/// A missing key leaves the tree unchanged and replaced null. For a node with two children, the
	/// predecessor's method is called with the found node. The predecessor, which has at most one
	/// child, is then unlinked instead and returned in replaced.
	/// </summary>
	public void Remove(DirectoryEntry key, out DirectoryEntry replaced)
	{
		replaced = null;
		DirectoryEntry node = FindNode(key);
		key = node;
		if (node == null)
		{
			return;
		}
		DirectoryEntry child;
		if (node.__nfb019c3687327e8411f9eb1b() != null && node.__nb9e091f06e02b05d8a0fe09a() != null)
		{
			DirectoryEntry predecessor = MaximumNode(node.__nfb019c3687327e8411f9eb1b());
			predecessor.__n9c259762c606708320f6821a(node);
			node = predecessor;
			replaced = predecessor;
		}
		child = ((node.__nb9e091f06e02b05d8a0fe09a() != null) ? node.__nb9e091f06e02b05d8a0fe09a() : node.__nfb019c3687327e8411f9eb1b());
		// The node takes its child's color, and rebalancing runs while the node is still linked.
		// Parent and sibling lookups therefore work even when the child is null. Only after that
		// is the node replaced by the child.
		if (GetColor(node) == NodeColor.BLACK)
		{
			node.__n144671eaf16727679f1d6908(GetColor(child));
			DeleteCase1(node);
		}
		ReplaceNode(node, child);
		// The root is forced black after the fix-up, as the coloring rules require.
		if (GetColor(GetRoot()) == NodeColor.RED)
		{
			GetRoot().__n144671eaf16727679f1d6908(NodeColor.BLACK);
		}
	}

	/// <summary>
	/// Stops at the root, where the missing black needs no repair.
	/// </summary>
	private void DeleteCase1(DirectoryEntry node)
	{
		if (node.__nade9748c53ec478ac79e2076() != null)
		{
			DeleteCase2(node);
		}
	}

	/// <summary>
	/// With a red sibling, parent and sibling swap colors and the parent is rotated toward node.
	/// Node then has a black sibling for the later cases.
	/// </summary>
	private void DeleteCase2(DirectoryEntry node)
	{
		if (GetColor(node.__n510c744deac338823d257c40()) == NodeColor.RED)
		{
			node.__nade9748c53ec478ac79e2076().__n144671eaf16727679f1d6908(NodeColor.RED);
			node.__n510c744deac338823d257c40().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			if (node == node.__nade9748c53ec478ac79e2076().__nfb019c3687327e8411f9eb1b())
			{
				RotateLeft(node.__nade9748c53ec478ac79e2076());
			}
			else
			{
				RotateRight(node.__nade9748c53ec478ac79e2076());
			}
		}
		DeleteCase3(node);
	}

	/// <summary>
	/// Parent, sibling and both nephews are black: the sibling turns red, which removes a black
	/// from its side too, and the fix-up repeats from the parent.
	/// </summary>
	private void DeleteCase3(DirectoryEntry node)
	{
		if (GetColor(node.__nade9748c53ec478ac79e2076()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40().__nfb019c3687327e8411f9eb1b()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40().__nb9e091f06e02b05d8a0fe09a()) == NodeColor.BLACK)
		{
			node.__n510c744deac338823d257c40().__n144671eaf16727679f1d6908(NodeColor.RED);
			DeleteCase1(node.__nade9748c53ec478ac79e2076());
		}
		else
		{
			DeleteCase4(node);
		}
	}

	/// <summary>
	/// Red parent with a black sibling and black nephews: the colors are traded, which restores
	/// node's missing black and ends the fix-up.
	/// </summary>
	private void DeleteCase4(DirectoryEntry node)
	{
		if (GetColor(node.__nade9748c53ec478ac79e2076()) == NodeColor.RED && GetColor(node.__n510c744deac338823d257c40()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40().__nfb019c3687327e8411f9eb1b()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40().__nb9e091f06e02b05d8a0fe09a()) == NodeColor.BLACK)
		{
			node.__n510c744deac338823d257c40().__n144671eaf16727679f1d6908(NodeColor.RED);
			node.__nade9748c53ec478ac79e2076().__n144671eaf16727679f1d6908(NodeColor.BLACK);
		}
		else
		{
			DeleteCase5(node);
		}
	}

	/// <summary>
	/// Black sibling whose inner nephew is red and outer nephew black: a rotation at the sibling
	/// moves the red nephew outside for DeleteCase6.
	/// </summary>
	private void DeleteCase5(DirectoryEntry node)
	{
		if (node == node.__nade9748c53ec478ac79e2076().__nfb019c3687327e8411f9eb1b() && GetColor(node.__n510c744deac338823d257c40()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40().__nfb019c3687327e8411f9eb1b()) == NodeColor.RED && GetColor(node.__n510c744deac338823d257c40().__nb9e091f06e02b05d8a0fe09a()) == NodeColor.BLACK)
		{
			node.__n510c744deac338823d257c40().__n144671eaf16727679f1d6908(NodeColor.RED);
			node.__n510c744deac338823d257c40().__nfb019c3687327e8411f9eb1b().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			RotateRight(node.__n510c744deac338823d257c40());
		}
		else if (node == node.__nade9748c53ec478ac79e2076().__nb9e091f06e02b05d8a0fe09a() && GetColor(node.__n510c744deac338823d257c40()) == NodeColor.BLACK && GetColor(node.__n510c744deac338823d257c40().__nb9e091f06e02b05d8a0fe09a()) == NodeColor.RED && GetColor(node.__n510c744deac338823d257c40().__nfb019c3687327e8411f9eb1b()) == NodeColor.BLACK)
		{
			node.__n510c744deac338823d257c40().__n144671eaf16727679f1d6908(NodeColor.RED);
			node.__n510c744deac338823d257c40().__nb9e091f06e02b05d8a0fe09a().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			RotateLeft(node.__n510c744deac338823d257c40());
		}
		DeleteCase6(node);
	}

	/// <summary>
	/// The sibling takes the parent's color, the parent and the outer nephew turn black, and a
	/// rotation at the parent adds the missing black on node's side.
	/// </summary>
	private void DeleteCase6(DirectoryEntry node)
	{
		node.__n510c744deac338823d257c40().__n144671eaf16727679f1d6908(GetColor(node.__nade9748c53ec478ac79e2076()));
		node.__nade9748c53ec478ac79e2076().__n144671eaf16727679f1d6908(NodeColor.BLACK);
		if (node == node.__nade9748c53ec478ac79e2076().__nfb019c3687327e8411f9eb1b())
		{
			node.__n510c744deac338823d257c40().__nb9e091f06e02b05d8a0fe09a().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			RotateLeft(node.__nade9748c53ec478ac79e2076());
		}
		else
		{
			node.__n510c744deac338823d257c40().__nfb019c3687327e8411f9eb1b().__n144671eaf16727679f1d6908(NodeColor.BLACK);
			RotateRight(node.__nade9748c53ec478ac79e2076());
		}
	}

	/// <summary>
	/// Visits nodes in-order from the smallest key; a null action still walks the tree without
	/// calling anything.
	/// </summary>
	public void ForEach(Action<DirectoryEntry> action)
	{
		DirectoryEntry node = GetRoot();
		if (node != null)
		{
			ForEachNode(action, node);
		}
	}

	private void ForEachNode(Action<DirectoryEntry> action, DirectoryEntry node)
	{
		if (node.__nfb019c3687327e8411f9eb1b() != null)
		{
			ForEachNode(action, node.__nfb019c3687327e8411f9eb1b());
		}
		if (action != null)
		{
			action(node);
		}
		if (node.__nb9e091f06e02b05d8a0fe09a() != null)
		{
			ForEachNode(action, node.__nb9e091f06e02b05d8a0fe09a());
		}
	}

	/// <summary>
	/// Same in-order walk as ForEach; the enumerator uses it to build its snapshot.
	/// </summary>
	internal void ForEachNodeInternal(Action<DirectoryEntry> action)
	{
		DirectoryEntry node = GetRoot();
		if (node != null)
		{
			VisitInternal(action, node);
		}
	}

	private void VisitInternal(Action<DirectoryEntry> action, DirectoryEntry node)
	{
		if (node.__nfb019c3687327e8411f9eb1b() != null)
		{
			VisitInternal(action, node.__nfb019c3687327e8411f9eb1b());
		}
		if (action != null)
		{
			action(node);
		}
		if (node.__nb9e091f06e02b05d8a0fe09a() != null)
		{
			VisitInternal(action, node.__nb9e091f06e02b05d8a0fe09a());
		}
	}

	public NodeEnumerator GetEnumerator()
	{
		return new NodeEnumerator(this);
	}

	public void PrintTree()
	{
		PrintNode(GetRoot(), 0);
	}

	/// <summary>
	/// Prints the tree in in-order sequence, indenting indentStep (15) spaces per level. Black
	/// nodes are padded with spaces and red ones are wrapped in parentheses. Only an empty tree
	/// prints the NULL marker, since null children are skipped.
	/// </summary>
	private static void PrintNode(DirectoryEntry node, int indent)
	{
		if (node == null)
		{
			Trace.WriteLine("[>NULL<]");
			return;
		}
		if (node.__nfb019c3687327e8411f9eb1b() != null)
		{
			PrintNode(node.__nfb019c3687327e8411f9eb1b(), indent + indentStep);
		}
		for (int i = 0; i < indent; i++)
		{
			Trace.Write(" ");
		}
		if (node.__n43976bbc86a5f726cd9089d8() == NodeColor.BLACK)
		{
			Trace.WriteLine(" " + node.ToString() + " ");
		}
		else
		{
			Trace.WriteLine("(" + node.ToString() + ")");
		}
		if (node.__nb9e091f06e02b05d8a0fe09a() != null)
		{
			PrintNode(node.__nb9e091f06e02b05d8a0fe09a(), indent + indentStep);
		}
	}

	internal void RaiseValueChanged(DirectoryEntry node, fgl value)
	{
		if (valueChanged != null)
		{
			valueChanged(node, value);
		}
	}

	/// <summary>
	/// Lock-free add: the combine is retried if another thread replaced the delegate between the
	/// read and CompareExchange.
	/// </summary>
	internal void AddNodeInserted(Action<DirectoryEntry> handler)
	{
		Action<DirectoryEntry> action = nodeInserted;
		Action<DirectoryEntry> action2;
		do
		{
			action2 = action;
			Action<DirectoryEntry> value = (Action<DirectoryEntry>)Delegate.Combine(action2, handler);
			action = Interlocked.CompareExchange(ref nodeInserted, value, action2);
		}
		while (action != action2);
	}

	/// <summary>
	/// Same retry loop, removing the handler instead.
	/// </summary>
	internal void RemoveNodeInserted(Action<DirectoryEntry> handler)
	{
		Action<DirectoryEntry> action = nodeInserted;
		Action<DirectoryEntry> action2;
		do
		{
			action2 = action;
			Action<DirectoryEntry> value = (Action<DirectoryEntry>)Delegate.Remove(action2, handler);
			action = Interlocked.CompareExchange(ref nodeInserted, value, action2);
		}
		while (action != action2);
	}

	/// <summary>
	/// Same lock-free pattern for the value-changed handlers.
	/// </summary>
	internal void AddValueChanged(Action<DirectoryEntry, fgl> handler)
	{
		Action<DirectoryEntry, fgl> action = valueChanged;
		Action<DirectoryEntry, fgl> action2;
		do
		{
			action2 = action;
			Action<DirectoryEntry, fgl> value = (Action<DirectoryEntry, fgl>)Delegate.Combine(action2, handler);
			action = Interlocked.CompareExchange(ref valueChanged, value, action2);
		}
		while (action != action2);
	}

	internal void RemoveValueChanged(Action<DirectoryEntry, fgl> handler)
	{
		Action<DirectoryEntry, fgl> action = valueChanged;
		Action<DirectoryEntry, fgl> action2;
		do
		{
			action2 = action;
			Action<DirectoryEntry, fgl> value = (Action<DirectoryEntry, fgl>)Delegate.Remove(action2, handler);
			action = Interlocked.CompareExchange(ref valueChanged, value, action2);
		}
		while (action != action2);
	}
}
