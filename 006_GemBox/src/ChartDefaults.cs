/// <summary>
/// Implements IElementStore with fixed answers: its three getters return the gray color space, the
/// color clipping kind and the number 180. Write emits the first operand as a number, which must be
/// a NumericObject. Lookup builds a number-typed operand through OperandFactory.
/// </summary>
internal sealed class ChartDefaults : IElementStore {
    public ChartDefaults() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate() {
        return ColorSpace2.Gray;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry() {
        return ClippingKind.Color;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion() {
        return 180;
    }

    public void Write(OperandList operands, ContentWriter2 writer) {
        writer.WriteNumber(((NumericObject)operands[0]).GetValue());
    }

    public Operand2 Lookup(OperandList operands) {
        return OperandFactory.Create((IElementStore)this, operands, PdfObjectType.Number);
    }
}
