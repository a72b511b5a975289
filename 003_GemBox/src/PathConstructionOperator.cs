/// <summary>
/// Describes the LineTo path-construction operator. WriteEntry reads two numeric operands as
/// doubles and writes them as a pair. ReadEntry asks the factory for two Number operands.
/// </summary>
internal sealed class PathConstructionOperator : IContentWriter {

	[global::System.Runtime.CompilerServices.SpecialName]
	public ContentOperator GetOperator() => ContentOperator.LineTo; [global::System.Runtime.CompilerServices.SpecialName]
	public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.PathConstruction;
	[global::System.Runtime.CompilerServices.SpecialName]
	public int GetOffset() => 140;
	public void WriteEntry(OperandList a, OperandWriter b) => b.__nae5725ec011b681c164f821d(((NumericLiteral)a[0]).GetDouble(), ((NumericLiteral)a[1]).GetDouble());
	public OperatorResult ReadEntry(OperandList a) => OperatorFactory.wuo(this, a, PdfObjectType.Number, 2);
}
