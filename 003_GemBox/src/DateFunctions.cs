/*
 * Implements the spreadsheet date and time functions. RegisterFunctions adds each evaluator to a
 * FunctionTable under a StringTable label with its argument count or range. Each evaluator reads
 * its arguments through the passed converter and returns a boxed result. The private Days360Us,
 * Days360European and YearFrac helpers hold the day-count rules that EvalYearFrac and EvalDays360
 * share, and EnsureValidDate checks the results of the month-shifting evaluators. Errors surface
 * as SpreadsheetCalculationException with the Number error, and the only stored state is the fixed
 * minimum date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;

internal static class DateFunctions
{
    /// <summary>
    /// Earliest date EnsureValidDate accepts: 1 January of year 0x76c (1900).
    /// </summary>
    private static readonly DateTime minimumDate = new DateTime(0x76c, 1, 1);

    /// <summary>
    /// True only on the final day of February, detected by the next day falling in another month.
    /// So 28 Feb 2023 and 29 Feb 2024 qualify, while 28 Feb 2024 does not.
    /// </summary>
    private static bool IsLastDayOfFebruary(DateTime date)
    {
        if (date.Month == 2)
        {
            return !(date.AddDays(1.0).Month == 2);
        }
        return false;
    }

    private static double YearFracUs(DateTime start, DateTime end)
    {
        return (Days360Us(start, end) / 360.0);
    }

    /// <summary>
    /// US 30/360 count: months are taken as 30 days and years as 360, with day numbers adjusted
    /// before subtracting. Example: 31 Jan to 31 Mar gives startDay 30 and endDay 30, so 30 × 2 + 0
    /// = 60. For 28 Feb 2023 to 31 Mar 2023, startDay becomes 30 for end of February and endDay 30,
    /// giving 30.
    /// </summary>
    private static double Days360Us(DateTime start, DateTime end)
    {
        int startDay = start.Day;
        int startMonth = start.Month;
        int startYear = start.Year;
        int endDay = end.Day;
        int endMonth = end.Month;
        int endYear = end.Year;
        // The end-of-February rule for the end date is tested before startDay changes, and applies
        // only when both dates are the last day of February.
        if (IsLastDayOfFebruary(start) && IsLastDayOfFebruary(end))
        {
            endDay = 30;
        }
        if (IsLastDayOfFebruary(start))
        {
            startDay = 30;
        }
        // This uses >= 30 after startDay may already have become 30 for February, so a start of 30
        // or 31 pulls an end of 31 back to 30. A start of 29 leaves the end at 31.
        if ((startDay >= 30) && (endDay == 0x1f))
        {
            endDay = 30;
        }
        if (startDay == 0x1f)
        {
            startDay = 30;
        }
        // The result goes negative when end precedes start; EvalYearFrac and EvalDays360 pass the
        // earlier date first.
        return (360.0 * (endYear - startYear)) + ((30.0 * (endMonth - startMonth)) + (endDay - startDay));
    }

    private static double YearFracEuropean(DateTime start, DateTime end)
    {
        return (Days360European(start, end) / 360.0);
    }

    /// <summary>
    /// European 30/360: any 31st becomes the 30th on both sides, with no February rule. Example: 28
    /// Feb 2023 to 31 Mar 2023 gives 30 × 1 + (30 − 28) = 32, where the US rule gives 30.
    /// </summary>
    private static double Days360European(DateTime start, DateTime end)
    {
        int startDay = start.Day;
        int startMonth = start.Month;
        int startYear = start.Year;
        int endDay = end.Day;
        int endMonth = end.Month;
        int endYear = end.Year;
        if (startDay == 0x1f)
        {
            startDay = 30;
        }
        if (endDay == 0x1f)
        {
            endDay = 30;
        }
        return (360.0 * (endYear - startYear)) + ((30.0 * (endMonth - startMonth)) + (endDay - startDay));
    }

    /// <summary>
    /// Actual/actual fraction: whole days between the dates divided by a year length chosen from
    /// the calendar years involved.
    /// </summary>
    private static double YearFracActual(DateTime start, DateTime end)
    {
        double daysInYear = 365.0;
        // Spans longer than one year use the mean length of every calendar year from the start's
        // year to the end's, inclusive. Example: 1 Jan 2020 to 30 Jun 2022 covers 2020–2022, so
        // 1096 days / 3 = 365.33 per year.
        if (end > start.AddYears(1))
        {
            DateTime firstYearStart = new DateTime(start.Year, 1, 1);
            daysInYear = ((double)(new DateTime(end.Year + 1, 1, 1) - firstYearStart).Days) / ((double)((end.Year - start.Year) + 1));
        }
        else
        {
            // Within a year, two leap years (including start and end in the same leap year) divide
            // by 366. When only one year is leap, 366 applies only if its 29 February lies between
            // the dates inclusive; otherwise 365 is used. Example: 1 Mar 2023 to 1 Mar 2024 holds
            // 29 Feb 2024, so 366 / 366 = 1.0.
            bool startLeap = DateTime.IsLeapYear(start.Year);
            bool endLeap = DateTime.IsLeapYear(end.Year);
            if (startLeap && endLeap)
            {
                return ((end - start).Days / 366.0);
            }
            if (startLeap || endLeap)
            {
                DateTime leapDay = new DateTime(startLeap ? start.Year : end.Year, 2, 0x1d);
                if ((start <= leapDay) && (end >= leapDay))
                {
                    daysInYear = 366.0;
                }
            }
        }
        return ((end - start).Days / daysInYear);
    }

    /// <summary>
    /// Raises the Number error for any date before minimumDate and otherwise returns the date
    /// unchanged. EvalEoMonth and EvalEDate rely on it.
    /// </summary>
    private static DateTime EnsureValidDate(DateTime date)
    {
        if (date < minimumDate)
        {
            throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532790));
        }
        return date;
    }

    /// <summary>
    /// Every entry goes through FunctionTable.Register, whose keys ignore case, so a second call on
    /// the same table makes Dictionary.Add throw. A single count fixes both minimum and maximum,
    /// while two counts allow optional trailing arguments.
    /// </summary>
    public static void RegisterFunctions(FunctionTable table)
    {
        table.Register(StringTable.GetLabel(-535532748), 3, new ResultFormatter(EvalDate), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535699554), 1, new ResultFormatter(EvalDateValue), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532753), 1, new ResultFormatter(EvalDay), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532711), 1, new ResultFormatter(EvalHour), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532716), 1, new ResultFormatter(EvalMinute), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532735), 1, new ResultFormatter(EvalMonth), IndexRangeSet.cior, null);
        // The two zero-argument clock evaluators use IndexRangeSet.cioq rather than cior.
        table.Register(StringTable.GetLabel(-535786426), 0, new ResultFormatter(EvalNow), IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535532675), 1, new ResultFormatter(EvalYear), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535697498), 3, new ResultFormatter(EvalDateDif), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532696), 2, new ResultFormatter(EvalDays), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532701), 1, new ResultFormatter(EvalSecond), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532912), 3, new ResultFormatter(EvalTime), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535699570), 1, new ResultFormatter(EvalTimeValue), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535532917), 0, new ResultFormatter(EvalToday), IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535532921), 1, 2, new ResultFormatter(EvalWeekday), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535702332), 2, 3, new ResultFormatter(EvalYearFrac), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535703450), 2, new ResultFormatter(EvalEoMonth), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535703427), 2, new ResultFormatter(EvalEDate), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535702350), 1, 2, new ResultFormatter(EvalWeekNum), IndexRangeSet.cior, null);
        // EvalNetworkDays alone gets an explicit index set holding 0 and 1 instead of cior.
        table.Register(StringTable.GetLabel(-535702919), 2, 3, new ResultFormatter(EvalNetworkDays), IndexRangeSet.FromArray(new int[] { 0, 1 }), null);
        table.Register(StringTable.GetLabel(-535694691), 2, 3, new ResultFormatter(EvalDays360), IndexRangeSet.cior, null);
    }

    /// <summary>
    /// Builds a date by offsetting from 1 January, so out-of-range months and days roll over
    /// instead of failing. Example: (2023, 14, 0) adds 13 months to reach 1 Feb 2024, then −1 day
    /// to give 31 Jan 2024.
    /// </summary>
    public static object EvalDate(IList<Argument> arguments, DataConverterBase converter)
    {
        int year = (int)arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
        // Years below 0x76c are offsets from it, so 99 becomes 1999 and 0 becomes 1900.
        if (year < 0x76c)
        {
            year += 0x76c;
        }
        int month = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        DateTime date = new DateTime(year, 1, 1).AddMonths(month - 1);
        int day = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
        return date.AddDays((double)(day - 1));
    }

    public static object EvalDateValue(IList<Argument> arguments, DataConverterBase converter)
    {
        // The int cast drops the fractional time of the OLE Automation date, leaving a whole-day
        // serial returned as a double.
        DateTime date = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        return (double)((int)date.ToOADate());
    }

    public static object EvalDay(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Day;
    }

    public static object EvalHour(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Hour;
    }

    public static object EvalMinute(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Minute;
    }

    public static object EvalMonth(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Month;
    }

    public static object EvalNow(IList<Argument> arguments, DataConverterBase converter)
    {
        // Local clock time with its time of day, read again on every evaluation.
        return DateTime.Now;
    }

    public static object EvalYear(IList<Argument> arguments, DataConverterBase converter)
    {
        return arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Year;
    }

    /// <summary>
    /// Difference between two dates in the unit named by the third argument, matched against
    /// StringTable labels. A start after the end, a null or empty unit, or an unmatched unit all
    /// raise the Number error.
    /// </summary>
    public static object EvalDateDif(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime startDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        DateTime endDate = arguments[1].__n9e37abbd5dda943b3b68ba93(converter);
        string unit = arguments[2].__n5cb75c16bf5a6a085406c1d3(converter);
        if (startDate > endDate)
        {
            throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532875));
        }
        if (string.IsNullOrEmpty(unit))
        {
            throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532802));
        }
        // All comparisons below use this invariant upper-cased form of the unit.
        string upperUnit = unit.ToUpperInvariant();
        if (upperUnit == StringTable.GetLabel(-535600550))
        {
            // Whole months, less one when the end day-of-month is before the start's, divided by
            // 12 with integer division. Example: 15 Mar 2020 to 14 Mar 2023 gives 36 − 1 = 35
            // months, so 2.
            return ((((((endDate.Year - startDate.Year) * 12) + endDate.Month) - startDate.Month) - ((endDate.Day < startDate.Day) ? 1 : 0)) / 12);
        }
        if (upperUnit == StringTable.GetLabel(-535600398))
        {
            return ((((endDate.Year - startDate.Year) * 12) + endDate.Month) - startDate.Month) - ((endDate.Day < startDate.Day) ? 1 : 0);
        }
        if (upperUnit == StringTable.GetLabel(-535600462))
        {
            return (endDate - startDate).Days;
        }
        if (upperUnit == StringTable.GetLabel(-535533038))
        {
            // Day difference ignoring months and years, wrapping with a fixed 31 when the end day
            // is smaller. Example: start day 25 and end day 3 give 3 + (31 − 25) = 9.
            return ((endDate.Day < startDate.Day) ? (endDate.Day + (0x1f - startDate.Day)) : (endDate.Day - startDate.Day));
        }
        if (upperUnit == StringTable.GetLabel(-535533045))
        {
            // Month difference ignoring years, wrapped into 0–11, with one month removed when the
            // end day precedes the start day. Example: 20 Nov to 10 Feb gives 2 + (12 − 11) = 3,
            // minus 1, so 2.
            int months = (endDate.Month < startDate.Month) ? (endDate.Month + (12 - startDate.Month)) : (endDate.Month - startDate.Month);
            return (((months - ((endDate.Day < startDate.Day) ? 1 : 0)) + 12) % 12);
        }
        if (upperUnit == StringTable.GetLabel(-535533052))
        {
            // Day-of-year difference ignoring years, wrapping with a fixed 0x16d (365). Example:
            // day 350 to day 10 gives 10 + (365 − 350) = 25.
            return ((endDate.DayOfYear < startDate.DayOfYear) ? (endDate.DayOfYear + (0x16d - startDate.DayOfYear)) : (endDate.DayOfYear - startDate.DayOfYear));
        }
        throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532995));
    }

    public static object EvalDays(IList<Argument> arguments, DataConverterBase converter)
    {
        // The first argument is the end and the second the start, so the result is positive when
        // the first is later. TimeSpan.Days keeps whole days only, truncating toward zero.
        DateTime endDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        DateTime startDate = arguments[1].__n9e37abbd5dda943b3b68ba93(converter);
        return (endDate - startDate).Days;
    }

    public static object EvalSecond(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime date = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        TimeSpan timeOfDay = date.TimeOfDay;
        // Milliseconds above 500 round up, so 59.6 seconds carries into the next minute and returns 0.
        return ((timeOfDay.Milliseconds > 500) ? (timeOfDay.Seconds + 1) % 60 : timeOfDay.Seconds);
    }

    public static object EvalTime(IList<Argument> arguments, DataConverterBase converter)
    {
        int hours = (int)arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
        int minutes = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        int seconds = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
        // Hours, minutes and seconds are added in turn to DateTime's minimum, so values past their
        // usual range carry over, and only TimeOfDay is kept. For example, (25, 0, 0) yields
        // 01:00. A step that would fall below the minimum throws ArgumentOutOfRangeException.
        DateTime time = new DateTime().AddHours((double)hours).AddMinutes((double)minutes).AddSeconds((double)seconds);
        // The time is placed on the day for serial 0 in the date system flagged on the evaluated
        // cell's Parent.Parent, then converted to a number. The cast requires converter to be a
        // CellEvaluator, or an InvalidCastException follows.
        return converter.DateTimeToDouble(Utilities.GetDecodedDateTime(0.0, ((CellEvaluator)converter).GetEvaluatedCell().Parent.Parent.Use1904DateSystem) + time.TimeOfDay);
    }

    public static object EvalTimeValue(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime time = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        // Same conversion as EvalTime, keeping only the argument's time of day and dropping its
        // date.
        return converter.DateTimeToDouble(Utilities.GetDecodedDateTime(0.0, ((CellEvaluator)converter).GetEvaluatedCell().Parent.Parent.Use1904DateSystem) + time.TimeOfDay);
    }

    public static object EvalToday(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime now = DateTime.Now;
        // Midnight at the start of the current local day, returned as a DateTime.
        return (now - now.TimeOfDay);
    }

    public static object EvalWeekday(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime date = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        // Compensate for the 1900 leap year bug.
        if (date < Utilities.LeapYearBugEndDate)
        {
            date = date.AddDays(-1.0);
        }
        DayOfWeek dayOfWeek = date.DayOfWeek;
        // The return type defaults to 1 when the second argument is absent; values outside 1, 2, 3
        // and 11–17 raise the Number error.
        int returnType = (arguments.Count > 1) ? ((int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter)) : 1;
        // Type 1 numbers Sunday 1 to Saturday 7, type 2 numbers Monday 1 to Sunday 7, and type 3
        // numbers Monday 0 to Sunday 6.
        switch (returnType)
        {
            case 1:
                return ((int)dayOfWeek + 1);

            case 2:
                return ((dayOfWeek == DayOfWeek.Sunday) ? 7 : (int)dayOfWeek);

            case 3:
                return ((dayOfWeek == DayOfWeek.Sunday) ? 6 : ((int)(dayOfWeek - 1)));

            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 0x10:
            case 0x11:
            {
                // Types 11–17 start the week on DayOfWeek (returnType − 10); 17 gives 7, so every
                // offset is negative and Sunday becomes 1. Example: type 11 on Sunday gives 0 − 1
                // = −1, so 8 − 1 = 7, and type 11 on Monday gives offset 0, so 1.
                int offset = (int)dayOfWeek - (returnType - 10);
                return ((offset < 0) ? (8 + offset) : (offset + 1));
            }
        }
        throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535533017));
    }

    public static object EvalYearFrac(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime startDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        DateTime endDate = arguments[1].__n9e37abbd5dda943b3b68ba93(converter);
        // The basis defaults to 0 unless exactly three arguments are given. Basis 0 is US 30/360,
        // 1 actual/actual, 2 actual/360, 3 actual/365 and 4 European 30/360, and any other value
        // raises the Number error.
        int basis = (arguments.Count == 3) ? ((int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter)) : 0;
        // The dates are ordered first, so swapping the two arguments gives the same result.
        if (startDate > endDate)
        {
            DateTime temp = startDate;
            startDate = endDate;
            endDate = temp;
        }
        switch (basis)
        {
            case 0:
                return YearFracUs(startDate, endDate);

            case 1:
                return YearFracActual(startDate, endDate);

            case 2:
                return ((endDate - startDate).Days / 360.0);

            case 3:
                return ((endDate - startDate).Days / 365.0);

            case 4:
                return YearFracEuropean(startDate, endDate);
        }
        throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532940));
    }

    public static object EvalEoMonth(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime startDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        int months = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        // Strips the time, shifts by the month count, then goes to the first of that month,
        // forward one month and back one day. Example: 31 Jan 2023 with 1 goes to 28 Feb, then 1
        // Feb, then 1 Mar, and ends on 28 Feb 2023.
        DateTime date = startDate.Date;
        DateTime shifted = date.AddMonths(months);
        date = new DateTime(shifted.Year, shifted.Month, 1);
        date = date.AddMonths(1);
        return EnsureValidDate(date.AddDays(-1.0));
    }

    public static object EvalEDate(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime startDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        int months = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        DateTime date = startDate.Date;
        // The time is dropped first, and AddMonths clamps to the target month's length, so 31 Jan
        // 2023 plus 1 is 28 Feb 2023.
        return EnsureValidDate(date.AddMonths(months));
    }

    public static object EvalWeekNum(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime date = arguments[0].__n9e37abbd5dda943b3b68ba93(converter);
        // The return type defaults to 1 when the second argument is absent; unsupported values
        // raise the Number error.
        int returnType = (arguments.Count > 1) ? ((int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter)) : 1;
        DayOfWeek firstDayOfWeek;
        switch (returnType)
        {
            case 1:
            case 2:
                // Type 1 starts weeks on Sunday and type 2 on Monday.
                firstDayOfWeek = (DayOfWeek)(returnType - 1);
                break;

            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                // Types 11–16 map to DayOfWeek 1–6, Monday through Saturday; 17 is handled as
                // Sunday below.
                firstDayOfWeek = (DayOfWeek)((1 + returnType) - 11);
                break;

            case 17:
                firstDayOfWeek = DayOfWeek.Sunday;
                break;

            case 21:
            {
                // Monday to Wednesday move three days forward, to the Thursday to Saturday of the
                // same Monday-started week, before FirstFourDayWeek with Monday gives the number.
                // Thursday to Sunday are looked up unchanged.
                DayOfWeek dayOfWeek = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
                if ((dayOfWeek >= DayOfWeek.Monday) && (dayOfWeek <= DayOfWeek.Wednesday))
                {
                    date = date.AddDays(3.0);
                }
                return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            }
            default:
                throw new CalculationEngine.SpreadsheetCalculationException(CalculationEngine.SpreadsheetCalculationError.Number, StringTable.GetLabel(-535532143));
        }
        // CalendarWeekRule.FirstDay makes the week holding 1 January week 1, with each new week
        // beginning on firstDayOfWeek.
        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, firstDayOfWeek);
    }

    public static object EvalNetworkDays(IList<Argument> arguments, DataConverterBase converter)
    {
        // Times are dropped so only calendar days count.
        DateTime startDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Date;
        DateTime endDate = arguments[1].__n9e37abbd5dda943b3b68ba93(converter).Date;
        List<DateTime> holidays = new List<DateTime>();
        // With a third argument, holidays is handed to ValueConverter.tjh along with that
        // argument's value before the count. A holiday subtracts only if it falls Monday–Friday
        // inside the ordered range, and each list entry counts, so a date listed twice is
        // subtracted twice.
        if (arguments.Count > 2)
        {
            ValueConverter.tjh(arguments[2].__n0ad612ea67b5ee175f5522c5(converter), holidays, converter);
        }
        // Reversed dates are swapped for the count, and the result is negated at the end.
        bool reversed = startDate > endDate;
        if (reversed)
        {
            Helpers.Swap(ref startDate, ref endDate);
        }
        // Counts weekdays in the inclusive range from total days and weekday numbers, with Sunday
        // as 0. Example: Monday to Friday of one week gives 1 + (4 × 5 − (1 − 5) × 2) / 7 = 1 + 28
        // / 7 = 5.
        int workDays = (int)(1.0 + (((endDate - startDate).TotalDays * 5.0) - (((int)startDate.DayOfWeek) - ((int)endDate.DayOfWeek)) * 2.0) / 7.0);
        // An end on Saturday or a start on Sunday each overcounts by one. Example: Monday to the
        // next Saturday gives 1 + (25 + 10) / 7 = 6, then 5 after this step.
        if (endDate.DayOfWeek == DayOfWeek.Saturday)
        {
            workDays--;
        }
        if (startDate.DayOfWeek == DayOfWeek.Sunday)
        {
            workDays--;
        }
        // Exclude holidays
        workDays -= (from holiday in holidays.Select(day => day.Date) where (holiday.DayOfWeek != DayOfWeek.Saturday && holiday.DayOfWeek != DayOfWeek.Sunday && startDate <= holiday && holiday <= endDate) select holiday).Count<DateTime>();

        return reversed ? -workDays : workDays;
    }

    public static object EvalDays360(IList<Argument> arguments, DataConverterBase converter)
    {
        DateTime startDate = arguments[0].__n9e37abbd5dda943b3b68ba93(converter).Date;
        DateTime endDate = arguments[1].__n9e37abbd5dda943b3b68ba93(converter).Date;
        // The European rule applies only when a third argument is present and reads as true.
        bool european = (arguments.Count == 3) && arguments[2].__nbfee511565045dcc5dd6ae7e(converter);
        // The earlier date always goes first to the helpers, and the result is negated when the
        // first argument is later or equal; equal dates give zero.
        if (startDate < endDate)
        {
            return european ? Days360European(startDate, endDate) : Days360Us(startDate, endDate);
        }
        return european ? -Days360European(endDate, startDate) : -Days360Us(endDate, startDate);
    }
}
