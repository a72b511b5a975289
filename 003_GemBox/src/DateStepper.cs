using System;
using System.Collections.Generic;

/// <summary>
/// Steps an OLE Automation date by a fixed number of days, months or years.
/// </summary>
internal sealed class DateStepper : INumericRange
{
    private readonly double stepAmount;
    private readonly DateUnit stepUnit;

    public DateStepper(double a, DateUnit b)
    {
        stepAmount = a;
        stepUnit = b;
    }

    public double GetStepAmount() => stepAmount;

    public DateUnit GetStepUnit() => stepUnit;

    public double GetStep() => 1;

    /// <summary>
    /// Yields each date from the start up to the end inclusive, then the given count of extra steps
    /// past it.
    /// </summary>
    public IEnumerable<double> GetRange(double a, double b, int c = 0)
    {
        DateTime d = DateTime.FromOADate(a);
        double e;

        // Each value is taken after a round trip through DateTime, so a start with fractional time
        // comes back as the nearest representable date.
        for (e = d.ToOADate(); e <= b; e = d.ToOADate()) {
            yield return e;
            d = Advance(d);
        }

        for (int f = 0; f < c; f++) {
            yield return e;
            // Continues from the first date past the end, so the extra steps carry on the same
            // sequence.
            e = Advance(e);
        }
    }

    public bool IsInRange(double a, double b)
    {
        DateTime c = DateTime.FromOADate(a);

        // True when the span from one value to the other is shorter than one day.
        c = c.AddDays(1d);

        return c.ToOADate() > b;
    }

    public double Normalize(double a) => a;

    private double Advance(double a) => Advance(DateTime.FromOADate(a)).ToOADate();

    private DateTime Advance(DateTime a)
    {
        switch (GetStepUnit()) {
            case DateUnit.Days:
                return a.AddDays(GetStepAmount());
            case DateUnit.Months:
                // Months and years drop any fraction of the step amount: a step of 1.5 advances
                // one month.
                return a.AddMonths((int)GetStepAmount());
            default:
                return a.AddYears((int)GetStepAmount());
        }
    }
}
