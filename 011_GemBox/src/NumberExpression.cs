/// <summary>
/// Describes a content operator whose last operand is either a number or a binary sequence.
/// EmitOperand forwards the operands to a sink, and ParseNumber checks them against the number kind
/// through OperatorFactory.alpp.
/// </summary>
internal sealed class NumberExpression : ColorFunctionBase
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public ColorSpace5 Layout() => ColorSpace5.scn;

	[global::System.Runtime.CompilerServices.SpecialName]
	public GraphicsState FillColor() => GraphicsState.Color;

	[global::System.Runtime.CompilerServices.SpecialName]
	public int __n6bcef0eff565d4a5ecd1c1fc() => 180;

	/// <summary>
	/// The list must not be empty, since its last element is read first. A numeric last operand
	/// sends the whole list with no sequence. Otherwise the last operand is cast to BinarySequence
	/// and passed separately, together with operands.Slice(Count - 1) when there is more than one
	/// operand, or null when it stands alone.
	/// </summary>
	public void EmitOperand(ContentOperandList operands, OperandSink sink)
	{
		PdfValue last = operands[operands.Count - 1];
		if (last.__nf4a2788f9aeacdc340dc7741() == ValueKind.Number)
		{
			sink.__n63878f0946aa79f9eed67f7f(operands, null);
			return;
		}
		sink.__n63878f0946aa79f9eed67f7f((operands.Count > 1) ? operands.Slice(operands.Count - 1) : null, (BinarySequence)last);
	}

	public ErrorInfo ParseNumber(ContentOperandList operands) => OperatorFactory.alpp(this, operands, ValueKind.Number, (PdfObjectType)12);
}
