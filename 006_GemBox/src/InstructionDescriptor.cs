/// <summary>
/// Stateless element whose Write only ends the current path on the content writer. It reports fixed
/// template, path-painting registry and version values.
/// </summary>
internal sealed class InstructionDescriptor : IElementStore
{
    public InstructionDescriptor() { }

    public ColorSpace2 GetTemplate() => ColorSpace2.f;

    public ClippingKind GetRegistry() => ClippingKind.PathPainting;

    public int GetVersion() => 143;

    public void Write(OperandList a, ContentWriter2 b) => b.EndPath();

    public Operand2 Lookup(OperandList a) => OperandFactory.Create(this, a);
}
