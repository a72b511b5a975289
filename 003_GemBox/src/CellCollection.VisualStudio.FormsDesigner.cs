[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal abstract partial class CellCollection : System.Collections.Generic.IEnumerable<Cell>, System.Collections.IEnumerable {
	private sealed partial class CellSnapshot : CellCollection {
		/// <summary>
		/// Reads the source's first index, last index and cell count once, at construction time.
		/// </summary>
		public CellSnapshot(CellCollection source) : base(source.GetFirstIndex(), source.GetLastIndex()) {
			this.cells = new Cell[source.GetCount()];
			for (int i = 0; i < this.cells.Length; i++) {
				// Fills slots 0 to count minus one from the source's indexer, in order.
				this.cells[i] = source[i];
			}
		}
	}
}
