/// <summary>
/// Writes and reads the SetFillRgb colour operator. WriteEntry hands the first three operands, read
/// as doubles, to the output writer. ReadEntry delegates to OperatorFactory.wuo, expecting three
/// Number operands.
/// </summary>
internal sealed class DefaultSeriesStyle : IContentWriter
{
    public DefaultSeriesStyle()
    {
    }

    public ContentOperator GetOperator() => ContentOperator.SetFillRgb;

    public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.Color;

    public int GetOffset() => 180;

    public void WriteEntry(OperandList operands, OperandWriter output)
    {
        output.__n4eef9abcfe1b7494deb0f327(((NumericLiteral)(object)operands[0]).GetDouble(), ((NumericLiteral)(object)operands[1]).GetDouble(), ((NumericLiteral)(object)operands[2]).GetDouble());
    }

    public OperatorResult ReadEntry(OperandList collection) => OperatorFactory.wuo(this, collection, PdfObjectType.Number, 3);
}
