/// <summary>
/// Implements IElementStore with fixed answers: template W_star, registry ClippingPaths and version
/// 146. The write method ignores its operands and makes one writer call. Lookup defers to
/// OperandFactory.chnx.
/// </summary>
internal sealed class DefaultGraphicsState : IElementStore
{
    public DefaultGraphicsState()
    {
    }

    public ColorSpace2 GetTemplate()
        => ColorSpace2.W_star;

    public ClippingKind GetRegistry()
        => ClippingKind.ClippingPaths;

    public int GetVersion()
        => 146;

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
    {
        writer.__n0fa76ec91fdc54cbd340d4f1();
    }

    public Operand2 Lookup(OperandList operands)
        => OperandFactory.chnx(this, operands);
}
