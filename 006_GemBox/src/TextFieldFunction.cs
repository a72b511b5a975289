/// <summary>
/// Reports a fixed template, the TextState registry kind and a fixed version; Lookup asks
/// OperandFactory.chnx for a Number operand.
/// </summary>
internal sealed class TextFieldFunction : IElementStore
{
    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.TL;
    }

    public ClippingKind GetRegistry()
    {
        return ClippingKind.TextState;
    }

    public int GetVersion()
    {
        return 252;
    }

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
    {
        // The first operand must be a NumericObject, or the cast throws.
        writer.__neb370a3c60a8bdb961527b2b(((NumericObject)operands[0]).GetValue());
    }

    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.chnx(this, operands, PdfObjectType.Number);
    }
}
