/*
 * Copies another cell range collection into an array-backed one that keeps the source's start and
 * end indices.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal abstract partial class CellRangeCollection : IEnumerable<CollectionItem>, IEnumerable
{
	private sealed partial class ArrayRangeCollection : CellRangeCollection
	{
		public ArrayRangeCollection(CellRangeCollection source)
			: base(source.GetStartIndex(), source.GetEndIndex()) {
			items = new CollectionItem[source.GetCount()];
			for (int index = 0; index < items.Length; index++) {
				// Reads positions 0 to count-1, so source order is kept.
				items[index] = source[index];
			}
		}
	}
}
