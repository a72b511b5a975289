/*
 * Keeps Node2 items as a singly linked list behind CollectionBase's index-based overrides. The
 * head is stored as a handle on Owner, and each node points to the next through Next. The count is
 * computed lazily and then adjusted by one on each insert or remove. Every change to the links
 * increments version, so open enumerators fail. Index operations are linear: NodeAt walks from the
 * head, and inserting or removing at i first finds node i-1.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

partial class NodeChain : CollectionBase<Node2>
{
#pragma warning disable
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ChainOwner Owner;
#pragma warning restore

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    internal NodeChain(ChainOwner fill) : base(null)
	{
		Owner = fill;
	}

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override ObjectCollectionBase Source
    {
        get { throw new NotSupportedException(); }
    }

    private protected override int Count
    {
        get { return ComputeCount(); }
    }

    private protected override int Version
    {
        get { return version; }
    }

    internal int ComputeCount()
    {
        // Only the first call walks the list; later calls return the cached value.
        if (!count.HasValue)
        {
            count = 0;
            using (NodeEnumerator enumerator = GetEnumerator())
                while (enumerator.MoveNext())
                    count++;
        }
		return count.Value;
	}

	internal void SetCount(int value)
	{
		count = value;
	}

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Node2 Head
    {
        get
        {
            // The head is looked up through Owner's handle on every read. Assigning null stores a
            // null handle, which empties the chain.
            return Node2.FromHandle(Owner.GetHeadHandle());
        }
        private set
        {
            Owner.SetHeadHandle(value?.GetHandle());
        }
    }

	public ValueNode3 AppendValueNode(Deleter field)
	{
		// Every Append method creates a node, fills it, then inserts at ComputeCount(), the end of
		// the chain. Each append walks to the last node, so it costs time proportional to the
		// length.
		ValueNode3 diagLine = ValueNode3.Create();
		diagLine.Deleter = field;
		Insert(ComputeCount(), diagLine);
		return diagLine;
	}

	public ValueNode3 AppendValueNode(String data)
	{
		ValueNode3 diagLine = ValueNode3.Create();
		diagLine.Text = data;
		Insert(ComputeCount(), diagLine);
		return diagLine;
	}

	public ValueNode3 AppendValueNode(ElementBehavior records, TrackLabel row, double?[] colSpan)
	{
        var rowBlock = ValueNode3.Create();
		rowBlock.Initialize(records, row, colSpan);
		Insert(ComputeCount(), rowBlock);
		return rowBlock;
    }

	public TextNode AppendTextNode(String url)
	{
		TextNode textNode = TextNode.Create();
		textNode.SetText(url);
		Insert(ComputeCount(), textNode);
		return textNode;
	}

	public CommentNode AppendCommentNode(String dataValidationCompatibleRange)
	{
		CommentNode multiArea = CommentNode.Create();
		multiArea.SetText(dataValidationCompatibleRange);
		Insert(ComputeCount(), multiArea);
		return multiArea;
	}

	public SubmitFormAction AppendElementNode(String collection)
	{
		SubmitFormAction element = SubmitFormAction.Create();
		element.SetUrl(collection);
		Insert(ComputeCount(), element);
		return element;
	}

	public BreakNode AppendBreakNode()
	{
		BreakNode breakNode = BreakNode.Create();
		Insert(ComputeCount(), breakNode);
		return breakNode;
	}

	public NumberNode AppendNumberNode(String value)
	{
		NumberNode numberNode = NumberNode.Create();
		numberNode.SetValue(value);
		Insert(ComputeCount(), numberNode);
		return numberNode;
	}

	public SymbolNode AppendSymbolNode(String v)
	{
		SymbolNode symbolNode = SymbolNode.Create();
		symbolNode.SetSymbol(v);
		Insert(ComputeCount(), symbolNode);
		return symbolNode;
	}

    private protected override Node2 WrapNode(Value2 value)
    {
		// Wrapping and unwrapping values are unsupported, so this chain only works with Node2
		// objects directly.
		throw new NotSupportedException();
	}

    private protected override Value2 UnwrapNode(Node2 value)
    {
		throw new NotSupportedException();
	}

	private protected override Node2 NodeAt(int index)
	{
		// The valid range is 0 to Count-1, and the node is found by a linear scan from the head.
		if (index < 0 || index >= ComputeCount())
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535458566), index, FormatHelper.FormatRange(0, ComputeCount() - 1));
		NodeEnumerator enumerator = new NodeEnumerator(this);
		while (enumerator.MoveNext())
			if (enumerator.CurrentIndex() == index)
				return enumerator.Current;
		return null;
	}

    private protected override void SetAt(int index, Node2 value)
    {
		// Replacing a node is a remove followed by an insert. The count ends where it started, and
		// version goes up by two.
		RemoveAt(index);
		InsertAt(index, value);
	}

	private protected override void InsertAt(int index, Node2 value)
	{
		// Here index may equal Count, which appends to the end. The range check also caches the
		// count before the links change.
		if (index < 0 || index > ComputeCount())
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535458571), index, FormatHelper.FormatRange(0, ComputeCount()));
		ArgumentGuard.ThrowIfNull(value, StringTable.GetLabel(-535376828));
		// Index 0 replaces the head; any other index links after node index-1. For example,
		// inserting at 2 into A,B,C gives A,B,new,C.
		if (index == 0)
			InsertFirst(value);
		else
			InsertAfter(NodeAt(index - 1), value);
	}

    private protected override void RemoveAt(int index)
    {
		if (index < 0 || index >= ComputeCount())
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535458592), index, FormatHelper.FormatRange(0, ComputeCount() - 1));
		// The range check ensures the node at index exists, so RemoveAfter always finds a non-null
		// previous.Next.
		if (index == 0)
			RemoveFirst();
		else
			RemoveAfter(NodeAt(index - 1));
	}

    private protected override int IndexOf(Node2 value)
    {
		NodeEnumerator enumerator = new NodeEnumerator(this);
		while (enumerator.MoveNext())
			if ((object)enumerator.Current == (object)value)
				return enumerator.CurrentIndex();
		return -1;
	}

    private protected override IEnumerator<Node2> GetNodeEnumerator()
    {
        return GetEnumerator();
    }

	private void InsertFirst(Node2 value)
	{
		// Any existing Next on value is overwritten, so value must not already be linked into
		// another chain.
		Node2 oldHead = Head;
		Head = value;
		value.Next = oldHead;
		// This relies on count already being cached by InsertAt's range check. Otherwise
		// ComputeCount would walk links that already include value.
		SetCount(ComputeCount() + 1);
		version++;
	}

	private void InsertAfter(Node2 position, Node2 value)
	{
		Node2 temp = position.Next;
		position.Next = value;
		value.Next = temp;
		SetCount(ComputeCount() + 1);
		version++;
	}

	private void RemoveFirst()
	{
		Node2 head = Head;
		Node2 next = head.Next;
		// Clearing Next detaches the removed node so it no longer points into the chain.
		head.Next = null;
		Head = next;
		SetCount(ComputeCount() - 1);
		version++;
	}

	private void RemoveAfter(Node2 previous)
	{
		Node2 removed = previous.Next;
		Node2 next = removed.Next;
        removed.Next = null;
        previous.Next = next;
		// The count must already be cached here, as in InsertFirst. The range check in RemoveAt
		// ensures it.
		SetCount(ComputeCount() - 1);
		version++;
	}

    public NodeEnumerator GetEnumerator()
    {
		// Returning the struct type lets foreach use it without boxing.
		return new NodeEnumerator(this);
	}
}
