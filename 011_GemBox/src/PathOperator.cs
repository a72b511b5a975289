/*
 * Represents a path-construction operator with order 141. Serialize ignores the operands and
 * closes the current path on the sink, while CreateNode checks the operands without passing any
 * expected kind or count.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[SuppressMessage("ReSharper", "InconsistentNaming")]
internal sealed class PathOperator : ColorFunctionBase
{
	[SpecialName]
	public ColorSpace5 Kind() { return ColorSpace5.h; }

	[SpecialName]
	public GraphicsState Category() { return GraphicsState.PathConstruction; }

	[SpecialName]
	public int GetOrder() { return 141; }

	public void Serialize(ContentOperandList flattenedOperands, OperandSink canvasRenderer)
	{
		canvasRenderer.ClosePath();
	}

	public ErrorInfo CreateNode(ContentOperandList operands) { return OperatorFactory.CheckOperands(this, operands); }
}
