/*
 * Maps five table element kinds to their element-name strings from StringTable, and names back to
 * kinds.
 */
using GemBox.Spreadsheet;

internal sealed class TableElementNames {
	public TableElementNames() {
	}

	internal static string ToElementName(ElementKind2 kind) {
		switch (kind) {
			case ElementKind2.Table:
				return StringTable.GetLabel(-535819772);
			case ElementKind2.TableColumn:
				return StringTable.GetLabel(-535366294);
			case ElementKind2.TableRow:
				return StringTable.GetLabel(-535365782);
			case ElementKind2.TableCell:
				return StringTable.GetLabel(-535365833);
			case ElementKind2.Text:
				return StringTable.GetLabel(-535607795);
			default:
				// Any other kind, Unknown included, throws a SpreadsheetException.
				throw new SpreadsheetException(StringTable.GetLabel(-535090857));
		}
	}

	internal static ElementKind2 FromElementName(string name) {
		// Names are compared exactly with ==. An unmatched or null name gives Unknown instead of
		// throwing, so the two methods round-trip only for the five known kinds.
		if (name == StringTable.GetLabel(-535819772))
			return ElementKind2.Table;
		if (name == StringTable.GetLabel(-535366294))
			return ElementKind2.TableColumn;
		if (name == StringTable.GetLabel(-535365782))
			return ElementKind2.TableRow;
		if (name == StringTable.GetLabel(-535365833))
			return ElementKind2.TableCell;
		if (name == StringTable.GetLabel(-535607795))
			return ElementKind2.Text;
		return ElementKind2.Unknown;
	}
}
