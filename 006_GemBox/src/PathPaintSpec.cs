/// <summary>
/// Operator entry whose Execute ignores its operands and calls writer.FillStrokeEvenOdd. Lookup
/// wraps this entry and the operands through OperandFactory, and the getters return fixed
/// ColorSpace2, ClippingKind and version values.
/// </summary>
internal sealed class PathPaintSpec : IElementStore {
    public PathPaintSpec() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate() {
        return ColorSpace2.B_star;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry() {
        return ClippingKind.PathPainting;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion() {
        return 143;
    }
    public void Execute(OperandList operands, ContentWriter2 writer) {
        writer.FillStrokeEvenOdd();
    }
    public Operand2 Lookup(OperandList operands) {
        return OperandFactory.Create((IElementStore)this, operands);
    }
}
