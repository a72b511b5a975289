/// <summary>
/// Supplies fixed answers for IElementStore: ColorSpace2.EX, ClippingKind.Compatibility and 90. The
/// operand-writing method ignores its operands and makes a single call on the writer, and Lookup
/// passes this instance to OperandFactory.chnx.
/// </summary>
internal sealed class DefaultNodeOptions : IElementStore
{
    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.EX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry()
    {
        return ClippingKind.Compatibility;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion()
    {
        return 90;
    }

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
    {
        writer.__neec2236f71381016c004d875();
    }

    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.chnx(this, operands);
    }
}
