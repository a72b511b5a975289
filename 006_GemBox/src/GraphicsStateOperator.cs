/// <summary>
/// Element-store entry whose template, registry kind and version are constants (ColorSpace2.J,
/// GeneralGraphicsState, 135). Its write method sends the first operand's Int32 value to the
/// content writer, and Lookup hands this instance to OperandFactory.chny.
/// </summary>
internal sealed class GraphicsStateOperator : IElementStore
{
    public GraphicsStateOperator()
    {
    }

    // Properties

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.J;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry()
    {
        return ClippingKind.GeneralGraphicsState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion()
    {
        return 135;
    }

    // Methods

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
    {
        // Only operand 0 is read, and it must be a CachedNumber or the cast throws.
        writer.__nd059b5975dfb5ea56ef31dd1(((CachedNumber)(object)operands[0]).GetInt32());
    }

    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.chny(this, operands);
    }
}
