/// <summary>
/// Reports the EndCompatibility operator, the Compatibility category and offset 90. WriteEntry
/// ignores the operands and makes one call on the writer, and ReadEntry hands the operands to
/// OperatorFactory.wuo.
/// </summary>
internal sealed class SpreadsheetProfile : IContentWriter {
	public SpreadsheetProfile() {
	}

	public ContentOperator GetOperator() => ContentOperator.EndCompatibility;

	public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.Compatibility;

	public int GetOffset() => 90;

	public void WriteEntry(OperandList a, OperandWriter b) {
		b.__naa1b921cef8ca87227e2114c();
	}

	public OperatorResult ReadEntry(OperandList a) => OperatorFactory.wuo(this, a);
}
