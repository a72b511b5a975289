/// <summary>
/// Operator entry that takes two numeric operands. Lookup builds its operand through
/// OperandFactory.chnx, expecting two numbers. The writer method passes operands 0 and 1, in that
/// order, to the ContentWriter2 as numeric values.
/// </summary>
internal sealed class TwoNumberOperator : IElementStore
{
    public TwoNumberOperator()
    {
    }

    public ColorSpace2 GetTemplate() => ColorSpace2.d0;

    public ClippingKind GetRegistry() => ClippingKind.Type3Fonts;

    public int GetVersion() => 268;

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
    {
        writer.__n09ae7528b4f5c1fdcca1f9ac(((NumericObject)operands[0]).GetValue(), ((NumericObject)operands[1]).GetValue());
    }

    public Operand2 Lookup(OperandList operands) =>
        OperandFactory.chnx(this, operands, PdfObjectType.Number, 2);
}
