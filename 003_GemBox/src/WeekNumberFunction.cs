/// <summary>
/// Returns the week of the year for a date serial. Weeks are counted from January 1 and start on
/// Sunday for type 1 or on Monday for type 2. Invalid input produces ErrorValue results; no
/// exception is thrown.
/// </summary>
internal sealed class WeekNumberFunction : FormulaFunctionBase, IImageMixer
{
    public WeekNumberFunction()
    {
    }

    public static IImageMixer Instance = new WeekNumberFunction();

    public override Expression Evaluate(int row, int column, Expression dateArgument, Expression typeArgument)
    {
        double serial = 0.0;
        try
        {
            // A CodedException while evaluating the date returns ErrorValue.umv. A CodedException
            // while reading the type further down returns ErrorValue.umy.
            serial = FormulaFunction.EvaluateChecked(dateArgument, row, column);
        }
        catch (CodedException)
        {
            return ErrorValue.umv;
        }
        global::System.DateTime dateTime = DateValueHelper.axgb(serial, false);
        int returnType = 0;
        try
        {
            returnType = ValueConverter3.acff(ValueConverter3.acfb(typeArgument, row, column));
        }
        catch (CodedException)
        {
            return ErrorValue.umy;
        }
        // Only 1 and 2 are accepted; for example, a type of 3 gives ErrorValue.umy.
        if (returnType != 1 && returnType != 2)
        {
            return ErrorValue.umy;
        }
        return new NumberValue((double)GetWeekNumber(dateTime, returnType));
    }

    public int GetWeekNumber(global::System.DateTime date, int returnType)
    {
        global::System.Globalization.GregorianCalendar gregorianCalendar = new global::System.Globalization.GregorianCalendar();
        int result;
        if (returnType == 1)
        {
            // CalendarWeekRule.FirstDay puts January 1 in week 1 whatever its weekday. So a leap
            // year starting on Saturday, such as 2000, reaches week 54 on Sunday, December 31.
            result = gregorianCalendar.GetWeekOfYear(date, global::System.Globalization.CalendarWeekRule.FirstDay, global::System.DayOfWeek.Sunday);
        }
        else
        {
            result = gregorianCalendar.GetWeekOfYear(date, global::System.Globalization.CalendarWeekRule.FirstDay, global::System.DayOfWeek.Monday);
        }
        return result;
    }

    public Expression Evaluate(Expression[] arguments, EvalContext context)
    {
        // Exactly two arguments are required, so the type cannot be left out. Any other count
        // gives ErrorValue.umv.
        if (arguments.Length == 2)
        {
            return Evaluate(context.annb(), context.annc(), arguments[0], arguments[1]);
        }
        return ErrorValue.umv;
    }
}
