/// <summary>
/// Handles the PDF concatenate-matrix operator, whose six numeric operands form a matrix. ReadEntry
/// uses OperatorFactory to check for six Number operands. WriteEntry passes the six values to the
/// writer in order; an operand that is not a NumericLiteral throws InvalidCastException at its
/// cast.
/// </summary>
internal sealed class ConcatMatrixOperator : IContentWriter {
	public ConcatMatrixOperator() { }

	public ContentOperator GetOperator() => ContentOperator.ConcatMatrix;

	public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.SpecialGraphicsState;

	public int GetOffset() => 135;

	public void WriteEntry(OperandList operands, OperandWriter writer) {
		var first = operands[0];
		var second = operands[1];
		var third = operands[2];
		var fourth = operands[3];
		var fifth = operands[4];
		var sixth = operands[5];
		writer.__n15e8f829d1cde51645dacf42(((NumericLiteral)first).GetDouble(), ((NumericLiteral)second).GetDouble(), ((NumericLiteral)third).GetDouble(), ((NumericLiteral)fourth).GetDouble(), ((NumericLiteral)fifth).GetDouble(), ((NumericLiteral)sixth).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList operands) => OperatorFactory.wuo(this, operands, PdfObjectType.Number, 6);
}
