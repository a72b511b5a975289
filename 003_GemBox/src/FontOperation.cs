/// <summary>
/// Describes the SetGlyphWidthBounds content operator in the Type3Fonts category with offset 269.
/// It is written from six numeric operands and read through OperatorFactory.wuo with
/// PdfObjectType.Number and a count of 6.
/// </summary>
internal sealed class FontOperation : IContentWriter
{
    public ContentOperator GetOperator()
    {
        return ContentOperator.SetGlyphWidthBounds;
    }

    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.Type3Fonts;
    }

    public int GetOffset()
    {
        return 269;
    }

    /// <summary>
    /// Each of the six operands must be a NumericLiteral; any other operand type makes its cast
    /// throw InvalidCastException.
    /// </summary>
    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        writer.__n3d0159c0405531730237f632(
            ((NumericLiteral) operands[0]).GetDouble(),
            ((NumericLiteral) operands[1]).GetDouble(),
            ((NumericLiteral) operands[2]).GetDouble(),
            ((NumericLiteral) operands[3]).GetDouble(),
            ((NumericLiteral) operands[4]).GetDouble(),
            ((NumericLiteral) operands[5]).GetDouble());
    }

    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.wuo((IContentWriter) this, operands, PdfObjectType.Number, 6);
    }
}
