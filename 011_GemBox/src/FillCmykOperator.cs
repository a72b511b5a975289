/// <summary>
/// Operator binding for the fill CMYK op code. CreateOperands checks the operands through
/// OperatorFactory.ValidateOperands against the number kind with a count of 4, and Apply reads
/// operands 0 to 3 as doubles and passes them in order to the sink's SetFillCmyk. The explicit
/// ColorFunctionBase members forward to these public ones.
/// </summary>
internal sealed class FillCmykOperator : ColorFunctionBase
{
	public ColorSpace5 Operator()
	{
		return ColorSpace5.SetFillCmyk;
	}

	public GraphicsState OperandKind()
	{
		return GraphicsState.Color;
	}

	public int Order()
	{
		return 180;
	}

	public void Apply(ContentOperandList operands, OperandSink sink)
	{
		sink.SetFillCmyk(((NumericValue)operands[0]).GetDouble(), ((NumericValue)operands[1]).GetDouble(), ((NumericValue)operands[2]).GetDouble(), ((NumericValue)operands[3]).GetDouble());
	}

	public ErrorInfo CreateOperands(ContentOperandList operands)
	{
		return OperatorFactory.ValidateOperands(this, operands, ValueKind.Number, 4);
	}

	ColorSpace5 ColorFunctionBase.OperatorKind()
	{
		return Operator();
	}

	GraphicsState ColorFunctionBase.TextOperator()
	{
		return OperandKind();
	}

	void ColorFunctionBase.Execute(ContentOperandList operands, OperandSink sink)
	{
		Apply(operands, sink);
	}

	ErrorInfo ColorFunctionBase.Evaluate(ContentOperandList operands)
	{
		return CreateOperands(operands);
	}
}
