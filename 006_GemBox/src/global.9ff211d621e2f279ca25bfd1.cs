/// <summary>
/// Handles a six-operand text-matrix operator. Lookup builds the operand record expecting six
/// numbers, and Apply passes operands 0 to 5 in order to writer.SetTextMatrix.
/// </summary>
internal sealed class EmitOpcodeSet : IElementStore
{
    public EmitOpcodeSet()
    {
    }
    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.Tm;
    }
    public ClippingKind GetRegistry()
    {
        return ClippingKind.TextPositioning;
    }
    public int GetVersion()
    {
        return 258;
    }
    public void Apply(OperandList operands, ContentWriter2 writer)
    {
        // Each operand is cast to NumericObject, so a non-numeric operand throws here.
        writer.SetTextMatrix(((NumericObject)operands[0]).GetValue(), ((NumericObject)operands[1]).GetValue(), ((NumericObject)operands[2]).GetValue(), ((NumericObject)operands[3]).GetValue(), ((NumericObject)operands[4]).GetValue(), ((NumericObject)operands[5]).GetValue());
    }
    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.Create((IElementStore)this, operands, PdfObjectType.Number, 6);
    }
}
