/*
 * Presents the blocks of an element collection, including blocks nested inside content elements,
 * as one flat, editable list. Each read walks the tree again, lazily and depth-first, through
 * EnumerateBlocks, so Count, indexing and IndexOf each cost a traversal. Writes find the target
 * block by its flat index and then edit that block's own parent collection, so the change lands at
 * its nested position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Document;

sealed class FlattenedBlockList : IList<Block>
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ElementCollection elements;

	#endregion Fields

	#region Constructors

	public FlattenedBlockList(ElementCollection a)
	{
		this.elements = a;
	}

	#endregion Constructors

	#region Properties

	public int Count => GetBlocks().Count();

	public bool IsReadOnly => false;

	public Block this[int a]
	{
		get
		{
			// Cost grows with the index, and an index at or past Count makes First throw.
			return GetBlocks().Skip(a).First();
		}
		set
		{
			// The slot in the parent is read before removal, so the new block takes the old
			// block's exact place.
			var tqt = this[a];
			var parentObj = tqt.GetParentCollection();
			var wFXm = parentObj.IndexOf(tqt);

			parentObj.RemoveInternal(tqt);
			parentObj.InsertInternal(wFXm, value);
		}
	}

	#endregion Properties

	#region Methods

	public IEnumerator<Block> GetEnumerator()
	{
		return GetBlocks().GetEnumerator();
	}
	IEnumerable<Block> GetBlocks()
	{
		return EnumerateBlocks(elements);
	}

	static IEnumerable<Block> EnumerateBlocks(IEnumerable<Element> a)
	{
		foreach (var e in a)
		{
			if (e is Block block)
			{
				yield return block;
			}
			else if (e is IContentElement ce)
			{
				foreach (var c in ce.Content)
				{
					foreach (var item in EnumerateBlocks(c))
					{
						yield return item;
					}
				}
			}
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public void Add(Block a)
	{
		Insert(Count, a);
	}

	/// <summary>
	/// Only the top-level collection is emptied, and the nested blocks go with their containers.
	/// </summary>
	public void Clear()
	{
		elements.Clear();
	}

	public bool Contains(Block a)
	{
		return GetBlocks().Contains(a);
	}

	public void CopyTo(Block[] a, int b)
	{
		foreach (var e in GetBlocks())
		{
			a[b++] = e;
		}
	}

	public bool Remove(Block a)
	{
		return a.RemoveFromParent();
	}

	public int IndexOf(Block a)
	{
		return SequenceHelpers.IndexOf(GetBlocks(), a);
	}

	public void Insert(int a, Block b)
	{
		// The block is detached from any earlier parent before it is placed again.
		if (b.GetParentCollection() != null)
		{
			b.SetParentCollection(null);
		}

		// An index at or past Count appends, for example Insert(5, b) when Count is 3. The block
		// goes into the last top-level Section when there is one, otherwise at top level.
		if (a >= Count)
		{
			if (elements.Count > 0 && elements[elements.Count - 1] is Section sectionObj)
			{
				sectionObj.Blocks.Add(b);
			}
			else
			{
				elements.AddInternal(b);
			}

			return;
		}

		var xglKP = this[a];
		// Otherwise the block goes just before the block now at that flat index, inside that
		// block's parent.
		var pean = xglKP.GetParentCollection().IndexOf(xglKP);

		xglKP.GetParentCollection().InsertInternal(pean, b);
	}

	public void RemoveAt(int a)
	{
		var tqt = this[a];
		
		tqt.GetParentCollection().RemoveInternal(tqt);
	}

	#endregion Methods
}
