/// <summary>
/// Returns the fixed values ColorSpace2.w, ClippingKind.GeneralGraphicsState and 135. The odd-named
/// method writes the value of operand 0, cast to NumericObject. Lookup asks OperandFactory.chnx for
/// a Number operand.
/// </summary>
internal sealed class GraphicsOperatorInfo : IElementStore
{
    public GraphicsOperatorInfo() { }

    public ColorSpace2 GetTemplate() => ColorSpace2.w;

    public ClippingKind GetRegistry() => ClippingKind.GeneralGraphicsState;

    public int GetVersion() => 135;

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
    => writer.__n12ab3c0cd66eedf1a056ff59(((NumericObject)operands[0]).GetValue());

    public Operand2 Lookup(OperandList operands) => OperandFactory.chnx(this, operands, PdfObjectType.Number);
}
