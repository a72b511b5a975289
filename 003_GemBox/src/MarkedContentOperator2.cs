/*
 * Describes the begin-marked-content operator in the marked-content category, with a fixed offset
 * of 561. It writes and reads a single name operand, and reading goes through OperatorFactory.
 */
using System.Runtime.CompilerServices;

internal sealed class MarkedContentOperator2 : IContentWriter
{
    public MarkedContentOperator2()
    {
    }
    [SpecialName]
    public ContentOperator GetOperator()
    {
        return ContentOperator.BeginMarkedContent;
    }
    [SpecialName]
    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.MarkedContent;
    }
    [SpecialName]
    public int GetOffset()
    {
        return 561;
    }
    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        // Only the first operand is written and any others are ignored; the cast throws
        // InvalidCastException if that operand is not a PdfName.
        writer.WriteName((PdfName)(object)operands[0]);
    }
    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.Create(this, operands, PdfObjectType.Name);
    }
}
