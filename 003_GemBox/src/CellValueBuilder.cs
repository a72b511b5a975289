/// <summary>
/// Fluent builder for a PivotItem2. FromPivotItem takes a pivot item's value and its field's number
/// format, WithKind sets the kind, and Build passes all three, leaving any unset field at its
/// default.
/// </summary>
internal sealed class CellValueBuilder {
	public CellValueBuilder() {}

	object value;
	CellNavigation kind;
	string numberFormat;

	public CellValueBuilder WithValue(object value) {
		this.value = value;
		return this;
	}

	public CellValueBuilder WithKind(CellNavigation type) {
		kind = type;
		return this;
	}

	public CellValueBuilder FromPivotItem(GemBox.Spreadsheet.PivotTables.PivotItem source) {
		value = source.Value;
		numberFormat = source.PivotField.NumberFormat;

		return this;
	}

	public PivotItem2 Build() => new PivotItem2(value, kind, numberFormat);
}
