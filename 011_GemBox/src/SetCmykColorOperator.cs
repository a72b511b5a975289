/*
 * Represents a color operator with order 180. CreateNode requires four numeric operands, and
 * Serialize casts the four flattened operands to numbers and passes their doubles to
 * SetStrokeCmykColor, so it relies on that check having passed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[SuppressMessage("ReSharper", "InconsistentNaming")]
internal sealed class SetCmykColorOperator : ColorFunctionBase
{
	[SpecialName]
	public ColorSpace5 Kind() { return ColorSpace5.K; }

	[SpecialName]
	public GraphicsState Category() { return GraphicsState.Color; }

	[SpecialName]
	public int GetOrder() { return 180; }

	public void Serialize(ContentOperandList flattenedOperands, OperandSink canvasRenderer)
	{
		canvasRenderer.SetStrokeCmykColor(
			((NumericValue)flattenedOperands[0]).GetDouble(),
			((NumericValue)flattenedOperands[1]).GetDouble(),
			((NumericValue)flattenedOperands[2]).GetDouble(),
			((NumericValue)flattenedOperands[3]).GetDouble());
	}

	public ErrorInfo CreateNode(ContentOperandList operands) { return OperatorFactory.CheckOperands(this, operands, ValueKind.Number, 4); }
}
