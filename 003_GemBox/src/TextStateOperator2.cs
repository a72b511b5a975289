/// <summary>
/// Handles the SetLeading text-state operator. Writing casts the first operand to NumericLiteral
/// and sets the leading from its double, while reading delegates to OperatorFactory and expects a
/// number operand.
/// </summary>
internal sealed class TextStateOperator2 : IContentWriter {
    public TextStateOperator2() {
    }

    public ContentOperator GetOperator() => ContentOperator.SetLeading;
    public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.TextState;
    public int GetOffset() => 252;

    public void WriteEntry(OperandList a, OperandWriter b) {
        var writer = b;
        var leading = ((NumericLiteral)a[0]).GetDouble();
        writer.SetLeading(leading);
    }

    public OperatorResult ReadEntry(OperandList a) {
        var result = OperatorFactory.Create(this, a, PdfObjectType.Number);
        return result;
    }
}
