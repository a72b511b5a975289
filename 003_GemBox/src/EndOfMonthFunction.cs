/*
 * Formula function that takes a serial date and a month count and returns the serial number of the
 * last day of the month that many months later. A wrong argument count, or a CodedException during
 * evaluation, returns an error value instead.
 */
using System;

internal sealed class EndOfMonthFunction : IImageMixer
{
	public static IImageMixer Instance = new EndOfMonthFunction();

	public EndOfMonthFunction()
	{
	}

	public Expression Evaluate(Expression[] arguments, EvalContext context)
	{
		if (arguments.Length != 2)
		{
			return ErrorValue.umv;
		}
		try
		{
			double d = FormulaFunction.EvaluateChecked(arguments[0], context.annb(), context.annc());
			// The month count is truncated toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
			int months = (int)FormulaFunction.EvaluateChecked(arguments[1], context.annb(), context.annc());
			// Serial values from 0 up to, but not including, 1 are treated as 1.
			if (d >= 0.0 && d < 1.0)
			{
				d = 1.0;
			}
			DateTime dateTime = DateValueHelper.axgb(d, false).AddMonths(months);
			// Moving one month on, then to day 1, then back one day lands on the last day of the
			// target month. For example, 15 Jan plus 1 month is 15 Feb, then 15 Mar, then 1 Mar,
			// then 28 or 29 Feb.
			dateTime = dateTime.AddMonths(1);
			dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
			dateTime = dateTime.AddDays(-1.0);
			return new NumberValue(DateValueHelper.axga(dateTime));
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
	}
}
