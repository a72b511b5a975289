/// <summary>
/// Describes the ContentOperator.SetFillGray operator in the Color category, with a fixed GetOffset
/// of 180. WriteEntry writes the first operand, cast to NumericLiteral, as a number, and ReadEntry
/// passes operand parsing to OperatorFactory.ReadOperands with PdfObjectType.Number.
/// </summary>
sealed class DefaultStyleProvider : IContentWriter
{
    public DefaultStyleProvider() { }

    [System.Runtime.CompilerServices.SpecialName]
    public ContentOperator GetOperator() { return ContentOperator.SetFillGray; }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperatorCategory GetGlyphSource() { return PdfOperatorCategory.Color; }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffset() { return 180; }

    public void WriteEntry(OperandList Names, OperandWriter Export)
    {
        Export.WriteNumber(((NumericLiteral)Names[0]).GetDouble());
    }

    public OperatorResult ReadEntry(OperandList Names)
    {
        return OperatorFactory.ReadOperands(this, Names, PdfObjectType.Number);
    }
}
