/// <summary>
/// Handles the PDF set-text-matrix operator. Reading asks the operator factory to check for six
/// numeric operands. Writing casts all six operands to numeric literals and passes their double
/// values in order to the operand writer.
/// </summary>
internal sealed class PositioningFunction : IContentWriter
{
    public ContentOperator GetOperator()
    {
        return ContentOperator.SetTextMatrix;
    }

    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.TextPositioning;
    }

    public int GetOffset()
    {
        return 258;
    }

    public void WriteEntry(OperandList a, OperandWriter b)
    {
        b.__n406e8d49a542b34cff06588a(
            ((NumericLiteral)a[0]).GetDouble(),
            ((NumericLiteral)a[1]).GetDouble(),
            ((NumericLiteral)a[2]).GetDouble(),
            ((NumericLiteral)a[3]).GetDouble(),
            ((NumericLiteral)a[4]).GetDouble(),
            ((NumericLiteral)a[5]).GetDouble());
    }

    public OperatorResult ReadEntry(OperandList a)
    {
        return OperatorFactory.wuo(this, a, PdfObjectType.Number, 6);
    }
}
