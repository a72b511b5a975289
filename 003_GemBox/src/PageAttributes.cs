/// <summary>
/// Describes the content operator that sets the fill colour space: it reports that operator, the
/// Color category and offset 179, writes its first operand as a PdfName, and reads operands through
/// OperatorFactory.wuo, expecting a Name.
/// </summary>
internal sealed class PageAttributes : IContentWriter
{
    public ContentOperator GetOperator()
    {
        return ContentOperator.SetFillColorSpace;
    }

    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.Color;
    }

    public int GetOffset()
    {
        return 179;
    }

    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        writer.__n015ecd0fabd497210cef7f28((PdfName)operands[0]);
    }

    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.wuo((IContentWriter)this, operands, PdfObjectType.Name);
    }
}
