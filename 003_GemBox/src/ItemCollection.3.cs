/*
 * Copies another collection's owner, kind and current items into its own fixed-size array, so
 * later additions or removals in the source leave it unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(CollectionDebugView))]
internal abstract partial class ItemCollection : IEnumerable<CollectionItem>, IEnumerable
{
	private sealed class SnapshotCollection : ItemCollection
	{
		public SnapshotCollection(ItemCollection a) : base(a.GetOwner(), a.GetKind())
		{
			// The length is read once from GetCount, so the loop reads exactly that many entries
			// through the source's indexer.
			this.items = new CollectionItem[a.GetCount()];
			for (int i = 0; i < this.items.Length; i++)
			{
				this.items[i] = a[i];
			}
		}
	}
}
