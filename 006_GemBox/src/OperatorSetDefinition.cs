/// <summary>
/// Defines the dash-pattern operator: Lookup checks the operands for an array followed by a number,
/// and Apply passes that array and the number's value to the writer, throwing InvalidCastException
/// if the operand types differ.
/// </summary>
internal sealed class OperatorSetDefinition
	: global::IElementStore
{
	public OperatorSetDefinition()
	{
	}

	public global::ColorSpace2 GetTemplate() => global::ColorSpace2.d;

	public global::ClippingKind GetRegistry() => global::ClippingKind.GeneralGraphicsState;

	public int GetVersion() => 135;

	public void Apply(global::OperandList operands, global::ContentWriter2 writer) =>
		writer.SetDashPattern((global::PdfArray)operands[0], ((global::NumericObject)operands[1]).GetValue());

	public global::Operand2 Lookup(global::OperandList operands) =>
		global::OperandFactory.Create(this, operands, global::PdfObjectType.Array, global::PdfObjectType.Number);
}
