/*
 * Turns hour, minute and second arguments into a fraction of a day. Blank arguments count as 0,
 * and a conversion or range error is returned as the function's result.
 */
using System.Runtime.Versioning;

#nullable enable

internal sealed class TimeOfDayFunction : TripleArgFunction
{
	public TimeOfDayFunction()
	{
	}

	public override Expression Evaluate(int row, int column, Expression hour, Expression minute, Expression second)
	{
		double value;
		try
		{
			value = ComputeTime(ToComponent(hour, row, column), ToComponent(minute, row, column), ToComponent(second, row, column));
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
		return new NumberValue(value);
	}

	private int ToComponent(Expression value, int row, int column)
	{
		if (value == BlankValue.cgbg)
		{
			return 0;
		}
		return ValueConverter3.acff(ValueConverter3.acfb(value, row, column));
	}

	private double ComputeTime(int hours, int minutes, int seconds)
	{
		// The 32767 cap keeps the total within int range. Negative parts are allowed as long as
		// the total is not negative, and the modulo wraps past one day, so 25, 0, 0 gives 3600 /
		// 86400 ≈ 0.0417.
		if (hours > 32767 || minutes > 32767 || seconds > 32767)
		{
			throw new CodedException(ErrorValue.umv);
		}
		int totalSeconds = hours * 3600 + minutes * 60 + seconds;
		if (totalSeconds < 0)
		{
			throw new CodedException(ErrorValue.umv);
		}
		return (double)(totalSeconds % 86400) / 86400.0;
	}
}
