/*
 * Copies the cells of a cell collection into its own array, keeping the source's first and last
 * index bounds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(CellCollectionDebugView))]
internal abstract partial class CellCollection : IEnumerable<Cell>, IEnumerable {
    private sealed partial class SnapshotCellCollection : CellCollection {
        public SnapshotCellCollection(CellCollection array) : base(array.GetFirstIndex(), array.GetLastIndex()) {
            _items = new Cell[array.GetCount()];
            for (int i = 0; i < _items.Length; i++) {
                // Fills slots 0 to count minus one in order.
                _items[i] = array[i];
            }
        }
    }
}
