/// <summary>
/// A list of Row items owned by a CellGrid2, which it also reports as its style node. Adding a row
/// sets the row's owner to this collection, and the rejection hook always throws. It also carries
/// an annotation and an optional double whose getter returns 0 when unset.
/// </summary>
internal sealed class RowCollection : OwnedItemList<Row> {
	internal RowCollection(CellGrid2 sourceNode) {
		this.sourceNode = sourceNode;
	}

	public CellGrid2 GetSourceNode() {
		return sourceNode;
	}

	private protected override StyleBase2 GetNodeBase() {
		return GetSourceNode();
	}

	public TextAlignment4 GetAnnotation() {
		return annotation;
	}

	public void SetAnnotation(TextAlignment4 value) {
		annotation = value;
	}

	public double GetDoubleValue() {
		// Unset reads as 0, so HasDoubleValue is the only way to tell an unset value from a stored
		// 0.
		return doubleValue.GetValueOrDefault();
	}

	public void SetDoubleValue(double value) {
		doubleValue = new System.Nullable<double>(value);
	}

	public bool HasDoubleValue() {
		return doubleValue.HasValue;
	}

	private protected override void Accept(Row row) {
		// Makes the row point back to this collection as its owner when the list accepts it.
		row.SetOwner(this);
	}

	private protected override void RejectVisit(Row row) {
		// Any row routed to this hook raises InvalidOperationException with no message.
		throw new System.InvalidOperationException();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Nullable<double> doubleValue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly CellGrid2 sourceNode;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private TextAlignment4 annotation;
}
