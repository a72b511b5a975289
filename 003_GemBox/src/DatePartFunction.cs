/*
 * Implements worksheet functions that extract one part of a date serial number: year, month, day,
 * hour, minute or second. The six shared instances differ only in the part code, 1 to 6, that
 * GetPart switches on.
 */
using System;

internal sealed class DatePartFunction : FunctionBase2
{
	private int part;

	private DatePartFunction(int part)
	{
		this.part = part;
	}

	public static readonly CalcFunctionBase Year = new DatePartFunction(1);

	public static readonly CalcFunctionBase Month = new DatePartFunction(2);

	public static readonly CalcFunctionBase Day = new DatePartFunction(3);

	public static readonly CalcFunctionBase Hour = new DatePartFunction(4);

	public static readonly CalcFunctionBase Minute = new DatePartFunction(5);

	public static readonly CalcFunctionBase Second = new DatePartFunction(6);

	public override Expression Evaluate(int row, int column, Expression argument)
	{
		double num;
		try
		{
			num = ValueConverter3.ToDouble(ValueConverter3.EvaluateValue(argument, row, column));
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
		// A negative serial yields the ErrorValue.umy error instead of a date part. Errors raised
		// while the argument is evaluated come back as their error values.
		if (num < 0.0)
		{
			return ErrorValue.umy;
		}
		return new NumberValue((double)GetPart(num));
	}

	private int GetPart(double serial)
	{
		// A serial from 0 up to but not including 1 gets a fixed year of 1900, month 1 and day 0
		// without conversion. Hour, minute and second still go through the conversion, and an
		// unknown part code yields 0.
		if ((int)serial == 0)
		{
			switch (part)
			{
			case 1:
				return 1900;
			case 2:
				return 1;
			case 3:
				return 0;
			}
		}
		DateTime dateTime = DateValueHelper.ConvertSerialToDate(serial + 5.78125E-06, false);
		int result = 0;
		if (part == 1)
		{
			result = dateTime.Year;
		}
		else if (part == 2)
		{
			result = dateTime.Month;
		}
		else if (part == 3)
		{
			result = dateTime.Day;
		}
		else if (part == 4)
		{
			result = dateTime.Hour;
		}
		else if (part == 5)
		{
			result = dateTime.Minute;
		}
		else if (part == 6)
		{
			result = dateTime.Second;
		}
		return result;
	}
}
