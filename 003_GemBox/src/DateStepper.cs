/*
 * Steps through OLE Automation date values by a fixed number of days, months or years. GetRange
 * yields each step up to stop and then count more steps past it.
 */
using System;
using System.Collections.Generic;

internal sealed class DateStepper : INumericRange
{
    private readonly double stepAmount;
    private readonly DateUnit stepUnit;

    public DateStepper(double stepAmount, DateUnit stepUnit)
    {
        this.stepAmount = stepAmount;
        this.stepUnit = stepUnit;
    }

    public double GetStepAmount() => stepAmount;

    public DateUnit GetStepUnit() => stepUnit;

    public double GetStep() => 1;

    public IEnumerable<double> GetRange(double start, double stop, int count = 0)
    {
        DateTime date = DateTime.FromOADate(start);
        double value;

        // This loop leaves value at the first step past stop, so the second loop starts there.
        // With start January 31 and a one-month step, AddMonths clamps to the end of February.
        for (value = date.ToOADate(); value <= stop; value = date.ToOADate()) {
            yield return value;
            date = Advance(date);
        }

        for (int i = 0; i < count; i++) {
            yield return value;
            value = Advance(value);
        }
    }

    public bool IsInRange(double current, double stop)
    {
        DateTime date = DateTime.FromOADate(current);

        date = date.AddDays(1d);

        return date.ToOADate() > stop;
    }

    public double Normalize(double current) => current;

    private double Advance(double value) => Advance(DateTime.FromOADate(value)).ToOADate();

    private DateTime Advance(DateTime date)
    {
        switch (GetStepUnit()) {
            case DateUnit.Days:
                return date.AddDays(GetStepAmount());
            case DateUnit.Months:
                // Month and year amounts are truncated to int, and any unit other than Days or
                // Months steps years.
                return date.AddMonths((int)GetStepAmount());
            default:
                return date.AddYears((int)GetStepAmount());
        }
    }
}
