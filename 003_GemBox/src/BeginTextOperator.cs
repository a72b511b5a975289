/// <summary>
/// Describes the ContentOperator.BeginText operator in the TextObjects category, with the fixed
/// value 256 from GetOffset. Writing makes one argument-free call on the OperandWriter and ignores
/// the operand list. Reading hands the operands to OperatorFactory.wuo without the PdfObjectType
/// argument that SetGraphicsStateOperator passes.
/// </summary>
internal sealed class BeginTextOperator : IContentWriter
{
    public BeginTextOperator()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ContentOperator GetOperator()
    {
        return ContentOperator.BeginText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.TextObjects;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffset()
    {
        return 256;
    }

    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        writer.__n9af35ddd2d4e4e2ab0595d38();
    }

    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.wuo(this, operands);
    }
}
