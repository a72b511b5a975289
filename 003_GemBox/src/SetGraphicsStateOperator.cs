/// <summary>
/// Describes the ContentOperator.SetFlatness operator in the GeneralGraphicsState category, with
/// the fixed value 136 from GetOffset. WriteEntry writes the first operand as a double, and
/// ReadEntry passes PdfObjectType.Number to OperatorFactory.wuo.
/// </summary>
internal sealed class SetGraphicsStateOperator : IContentWriter
{
    public SetGraphicsStateOperator()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ContentOperator GetOperator()
    {
        return ContentOperator.SetFlatness;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.GeneralGraphicsState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffset()
    {
        return 136;
    }

    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        // operands[0] must be a NumericLiteral; any other type throws InvalidCastException.
        writer.__ncbde1f54c6456586d7b1fd06(((NumericLiteral)operands[0]).GetDouble());
    }

    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.wuo(this, operands, PdfObjectType.Number);
    }
}
