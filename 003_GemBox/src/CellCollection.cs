/*
 * Takes a fixed copy of another cell collection, keeping the source's first and last index bounds
 * and copying entries by position.
 */
using System.Diagnostics;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(CollectionDebugView))]
internal abstract partial class CellCollection : System.Collections.Generic.IEnumerable<CellEntry>, System.Collections.IEnumerable
{
	private sealed partial class CellSnapshot : CellCollection
	{
		public CellSnapshot(CellCollection source)
			: base(source.GetFirstIndex(), source.GetLastIndex())
		{
			// Sized once from the source count, so later source growth isn't reflected.
			cells = new CellEntry[source.GetCount()];
			for (int i = 0; i < cells.Length; i++)
			{
				cells[i] = source[i];
			}
		}
	}
}
