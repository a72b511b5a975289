internal sealed partial class ColumnsHolder : OwnedNode<ColumnsHolder> {
	public ColumnsHolder(GemBox.Document.TextColumnCollection columns) {
		// A null argument falls back to new TextColumnCollection(1) before it is stored.
		azha(columns  ?? new GemBox.Document.TextColumnCollection(1));
	}
}
