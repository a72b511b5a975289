/*
 * Work-day arithmetic on date serials converted with DateValueHelper. CountWorkdays takes the
 * inclusive day span and subtracts Saturdays, Sundays and the holidays that fall on weekdays; the
 * sign follows the direction of the range. AddWorkdays steps one day at a time, skipping weekends
 * and listed holidays. One shared instance is exposed through Instance.
 */
using System;

internal sealed class Numerics2
{
    private Numerics2()
    {
    }

    public static Numerics2 Instance = new Numerics2();

    public int CountWorkdays(double startSerial, double endSerial, double[] holidayDays)
    {
        int noOfSaturdays = CountWeekday(startSerial, endSerial, DayOfWeek.Saturday);
        int noOfSundays = CountWeekday(startSerial, endSerial, DayOfWeek.Sunday);
        int noOfHolidays = CountHolidays(startSerial, endSerial, holidayDays);

        // Start 10 and end 14 give (int)(4 + 1) = 5 days before deductions. Reversed, (int)(-4 -
        // 1) = -5, and the helpers return negated counts, so the total is the negative of the
        // forward result.
        return (int)(endSerial - startSerial + (startSerial <= endSerial ? 1.0 : -1.0)) - noOfSaturdays - noOfSundays - noOfHolidays;
    }

    public DateTime AddWorkdays(double startSerial, int numOfWorkdays, double[] holidayDays)
    {
        DateTime _startDate = DateValueHelper.FromExcelSerial(startSerial);
        int incr = numOfWorkdays < 0 ? -1 : 1;
        DateTime date = _startDate;
        double currentSerial = DateValueHelper.ToExcelSerial(date);

        // The start date itself never counts, and a count of 0 returns it unchanged. Only days
        // that are neither weekend nor holiday move numOfWorkdays toward zero, in either
        // direction.
        while (numOfWorkdays != 0)
        {
            date = date.AddDays(incr);
            currentSerial += incr;

            if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday || IsExcluded(currentSerial, holidayDays))
                continue;

            numOfWorkdays -= incr;
        }

        return date;
    }

    public int CountWeekday(double startSerial, double endSerial, DayOfWeek dayOfWeek /* DayOfWeek.Saturday or DayOfWeek.Sunday */)
    {
        int count = 0;
        // Both bounds are floored so that each whole day is visited once.
        int lessSerial = (int)Math.Floor(startSerial < endSerial ? startSerial : endSerial);
        int moreSerial = (int)Math.Floor(endSerial > startSerial ? endSerial : startSerial);

        for (; lessSerial <= moreSerial; lessSerial++)
        {
            var _serialDate = DateValueHelper.FromExcelSerial(lessSerial);

            if (_serialDate.DayOfWeek == dayOfWeek)
                count++;
        }

        return startSerial <= endSerial ? count : -count;
    }

    private int CountHolidays(double startSerial, double endSerial, double[] holidayDays)
    {
        int count = 0;

        double less = startSerial < endSerial ? startSerial : endSerial;
        double more = endSerial > startSerial ? endSerial : startSerial;

        // Holidays on weekends are skipped because the weekend counts already subtract those days.
        for (int i = 0; i < holidayDays.Length; i++)
            if (IsInRange(less, more, holidayDays[i]) && !IsWeekend(holidayDays[i]))
                count++;

        return startSerial <= endSerial ? count : -count;
    }

    private bool IsWeekend(double serial)
    {
        var _serialDate = DateValueHelper.FromExcelSerial(serial);
        return _serialDate.DayOfWeek == DayOfWeek.Saturday || _serialDate.DayOfWeek == DayOfWeek.Sunday;
    }

    private bool IsExcluded(double serial, double[] excludedDays)
    {
        for (int i = 0; i < excludedDays.Length; i++)
            if (Math.Round(excludedDays[i]) == Math.Round(serial))
                return true;

        return false;
    }

    private bool IsInRange(double start, double end, double day)
    {
        return day >= start && day <= end;
    }
}
