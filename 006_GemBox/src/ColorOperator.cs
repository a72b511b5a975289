/// <summary>
/// Handles a content-stream operator that takes three numeric operands. Execute passes them, in
/// order, to the writer's stroking RGB setter, and Lookup builds the operand description with a
/// declared count of three numbers.
/// </summary>
internal sealed class ColorOperator : IElementStore
{
    public ColorOperator()
    {
    }

    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.RG;
    }

    public ClippingKind GetRegistry()
    {
        return ClippingKind.Color;
    }

    public int GetVersion()
    {
        return 180;
    }

    public void Execute(OperandList operands, ContentWriter2 writer)
    {
        writer.SetStrokingRgb(((NumericObject)operands[0]).GetValue(), ((NumericObject)operands[1]).GetValue(), ((NumericObject)operands[2]).GetValue());
    }

    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.Create(this, operands, PdfObjectType.Number, 3);
    }
}
