/*
 * Represents a color operator with order 180. CreateNode accepts any number of numeric operands,
 * and Serialize hands the whole flattened list to SetFillColor without converting it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[SuppressMessage("ReSharper", "InconsistentNaming")]
[SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
internal sealed class SetColorOperator : ColorFunctionBase
{
	[SpecialName]
	public ColorSpace5 Kind() { return ColorSpace5.sc; }

	[SpecialName]
	public GraphicsState Category() { return GraphicsState.Color; }

	[SpecialName]
	public int GetOrder() { return 180; }

	public void Serialize(ContentOperandList flattenedOperands, OperandSink canvasRenderer)
	{
		canvasRenderer.SetFillColor(flattenedOperands);
	}

	public ErrorInfo CreateNode(ContentOperandList operands) { return OperatorFactory.CheckVariableOperands(this, operands, ValueKind.Number); }
}
