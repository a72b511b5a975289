/// <summary>
/// Singleton function that converts its argument with ValueConverter3.acfb, gives NumberValue.bkug
/// for a blank cell, returns a StringPtg unchanged, and otherwise wraps acfg's number in a
/// NumberValue; a CodedException becomes its error value.
/// </summary>
internal sealed class NumericValueFunction : FunctionBase2
{
	private NumericValueFunction()
	{
	}

	public static CalcFunctionBase Instance = new NumericValueFunction();

	public override Expression __n0ad612ea67b5ee175f5522c5(int targetRow, int targetCol, Expression arg)
	{
		double item;
		try
		{
			Expression operand = ValueConverter3.acfb(arg, targetRow, targetCol);
			if (operand is BlankCellValue)
			{
				return NumberValue.bkug;
			}
			if (operand is StringPtg)
			{
				return operand;
			}
			item = ValueConverter3.acfg(operand);
		}
		catch (CodedException e)
		{
			return e.Error();
		}
		return new NumberValue(item);
	}
}
