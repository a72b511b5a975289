/// <summary>
/// A content-stream operator entry for SetTextRenderMode in the text-state category, with offset
/// 252. Writing emits the first operand as an integer, and reading hands the operands to
/// OperatorFactory.wup.
/// </summary>
internal sealed class TextStateOperator : IContentWriter
{
    public TextStateOperator()
    {
    }
    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.TextState;
    }
    public int GetOffset()
    {
        return 252;
    }
    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        writer.__n934e1b36fe0dd0e275d98add(((CachedNumber)operands[0]).GetInt());
    }
    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.wup(this, operands);
    }
    public ContentOperator GetOperator()
    {
        return ContentOperator.SetTextRenderMode;
    }
}
