/// <summary>
/// Handles a content operator with four numeric operands: Draw casts each operand to a number and
/// passes the four doubles to the sink in order, and CreateValue passes the operands to
/// OperatorFactory with a number kind and a count of four.
/// </summary>
internal sealed class ExtendedCommand : ColorFunctionBase
{
	public ColorSpace5 GetRecordClass()
	{
		return ColorSpace5.y;
	}

	public GraphicsState GetMode()
	{
		return GraphicsState.PathConstruction;
	}

	public int __n6bcef0eff565d4a5ecd1c1fc()
	{
		return 141;
	}

	public void Draw(ContentOperandList operands, OperandSink sink)
	{
		sink.__n6554d5e994375050a0d8259c(((NumericValue)operands[0]).GetDouble(), ((NumericValue)operands[1]).GetDouble(), ((NumericValue)operands[2]).GetDouble(), ((NumericValue)operands[3]).GetDouble());
	}

	public ErrorInfo CreateValue(ContentOperandList operands)
	{
		return OperatorFactory.alpn(this, operands, ValueKind.Number, 4);
	}
}
