/*
 * Describes one content-stream operator for a color-function table: a fixed version,
 * graphics-state mode and code, and an emitter that starts compatibility mode on the sink whatever
 * the operands are.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class CompatibilityProfile : ColorFunctionBase
{
	public CompatibilityProfile()
	{
	}
	[SpecialName]
	public ColorSpace5 DefaultVersion()
	{
		return ColorSpace5.BX;
	}
	[SpecialName]
	public GraphicsState Mode()
	{
		return GraphicsState.Compatibility;
	}
	[SpecialName]
	public Int32 Code()
	{
		return 90;
	}

	public void EmitEmpty(ContentOperandList operands, OperandSink sink)
	{
		sink.BeginCompatibility();
	}

	public ErrorInfo CreateOperator(ContentOperandList operands)
	{
		return OperatorFactory.Create(this, operands);
	}
}
