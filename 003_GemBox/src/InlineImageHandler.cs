using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Handles the begin-inline-image content operator. Writing emits only the first operand, and
/// reading builds a result through OperatorFactory with the stream object type.
/// </summary>
internal sealed class InlineImageHandler : IContentWriter
{
    public InlineImageHandler()
    {
    }
    public ContentOperator GetOperator()
    {
        return ContentOperator.BeginInlineImage;
    }
    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.InlineImages;
    }
    public int GetOffset()
    {
        return 223;
    }
    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        writer.WriteOperand((ExpressionBase)(object)operands[0]);
    }
    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.Create(this, operands, PdfObjectType.Stream);
    }
}
