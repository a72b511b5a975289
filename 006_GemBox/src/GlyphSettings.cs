/// <summary>
/// Describes a color-setting operator (template SCN, kind Color, version 180) and writes its
/// operands. When the last operand is not a number it is passed separately as a name, since the PDF
/// scn operator allows a trailing pattern name. The operands before it are passed alongside, or
/// null if there are none.
/// </summary>
internal sealed class GlyphSettings : IElementStore {
	public GlyphSettings() {
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ColorSpace2 GetTemplate() => ColorSpace2.SCN;
	[System.Runtime.CompilerServices.SpecialName]
	public ClippingKind GetRegistry() => ClippingKind.Color;
	[System.Runtime.CompilerServices.SpecialName]
	public int GetVersion() => 180;
	public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer) {
		Operand last = operands[operands.Count - 1];
		if (last.Kind() == PdfObjectType.Number) {
			writer.__n4eeeec2f873b1ce2ff6a8d8d(operands, null);
		} else {
			writer.__n4eeeec2f873b1ce2ff6a8d8d(operands.Count > 1 ? operands.arvt(operands.Count - 1) : null,  (Utf8Sequence)(object)last);
		}
	}
	public Operand2 Lookup(OperandList operands) => OperandFactory.chnz(this, operands, PdfObjectType.Number, PdfObjectType2.DefaultFlatness);
}
