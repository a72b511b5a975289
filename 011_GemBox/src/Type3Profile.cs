/*
 * Describes a two-number content-stream operator whose emitter passes both numbers to the sink's
 * SetGlyphWidth, along with its version, mode and code.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class Type3Profile : ColorFunctionBase
{
	public Type3Profile()
	{
	}
	[SpecialName]
	public ColorSpace5 DefaultVersion()
	{
		return ColorSpace5.d0;
	}
	[SpecialName]
	public GraphicsState Mode()
	{
		return GraphicsState.Type3Fonts;
	}
	[SpecialName]
	public Int32 Code()
	{
		return 268;
	}

	public void EmitPair(ContentOperandList operands, OperandSink sink)
	{
		// Operands 0 and 1 are cast to NumericValue without checks, so fewer operands or
		// non-numeric operands throw.
		sink.SetGlyphWidth(((NumericValue)operands[0]).GetDouble(), ((NumericValue)operands[1]).GetDouble());
	}

	public ErrorInfo CreateNumberOperator(ContentOperandList operands)
	{
		return OperatorFactory.Create(this, operands, ValueKind.Number, 2);
	}
}
