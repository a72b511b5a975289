/*
 * Implements the spreadsheet date and time worksheet functions for the expression engine.
 * RegisterAll binds each function name to a handler, with its argument count or minimum and
 * maximum count and which parameters may spill. Each handler evaluates its parameter expressions
 * against the context as DateTime, double, string or bool values, and returns an int, double or
 * DateTime. The private 30/360 and actual/actual day-count helpers are shared by YEARFRAC and
 * DAYS360. The only shared state is the read-only minimum date that EOMONTH and EDATE check their
 * results against.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine.Functions;

namespace GemBox.Spreadsheet.CalculationEngine.Functions
{
    internal static class DateTimeFunctions
    {
        #region [Private methods]

        /// <summary>
        /// True for Feb 28 in a common year or Feb 29 in a leap year, because only then is the next
        /// day in March: 2023-02-28 gives true, 2024-02-28 gives false.
        /// </summary>
        private static bool IsLastDayOfFebruary(DateTime value)
            => value.Month == 2 && value.AddDays(1).Month != 2;

        private static double YearFraction_30U360(DateTime date1, DateTime date2)
            => DaysBetween_30U360(date1, date2) / 360.0;

        /// <summary>
        /// US 30/360 count, where every month has 30 days and every year 360. It expects date1 not
        /// after date2, and callers order the dates. The adjustments run in sequence: a February
        /// month-end start becomes day 30 before the d2 check, so that check can turn an end day of
        /// 31 into 30. Example: Jan 31 to Mar 31 gives d2=30, then d1=30, so 30*2+0=60.
        /// </summary>
        private static double DaysBetween_30U360(DateTime date1, DateTime date2)
        {
            int d1 = date1.Day;
            int m1 = date1.Month;
            int y1 = date1.Year;
            int d2 = date2.Day;
            int m2 = date2.Month;
            int y2 = date2.Year;

            if (IsLastDayOfFebruary(date1) && IsLastDayOfFebruary(date2))
                d2 = 30;

            if (IsLastDayOfFebruary(date1))
                d1 = 30;

            // This uses d1 before the change below, so a start day of 31 also qualifies. Example:
            // Feb 28 2023 to Mar 31 2023 becomes 30 to 30, giving 30 days.
            if (d1 >= 30 && d2 == 31)
                d2 = 30;

            if (d1 == 31)
                d1 = 30;

            return 360 * (y2 - y1) + 30 * (m2 - m1) + (d2 - d1);
        }

        private static double YearFraction_30E360(DateTime date1, DateTime date2)
            =>  DaysBetween_30E360(date1, date2) / 360.0;

        /// <summary>
        /// European 30E/360 count. Any day 31 becomes 30 on its own, and there is no February rule.
        /// Example: Feb 28 2023 to Mar 31 2023 gives 30*1+(30-28)=32, where the US variant gives
        /// 30.
        /// </summary>
        private static double DaysBetween_30E360(DateTime date1, DateTime date2)
        {
            int d1 = date1.Day;
            int m1 = date1.Month;
            int y1 = date1.Year;
            int d2 = date2.Day;
            int m2 = date2.Month;
            int y2 = date2.Year;

            if (d1 == 31)
                d1 = 30;

            if (d2 == 31)
                d2 = 30;

            return 360 * (y2 - y1) + 30 * (m2 - m1) + (d2 - d1);
        }

        /// <summary>
        /// Actual/actual fraction: whole elapsed days divided by a year length in days. It expects
        /// date1 not after date2. Spans longer than one year use the average length of every
        /// calendar year touched. Example: 2023-03-01 to 2025-06-01 averages 2023 to 2025, that is
        /// 1096/3≈365.33, and divides 823 days by it to get about 2.253.
        /// </summary>
        private static double YearFraction_ActualActual(DateTime date1, DateTime date2)
        {
            double days = 365;

            // A span of exactly one year is not longer than one year, so it falls to the
            // single-year rules below.
            if (date2 > date1.AddYears(1))
            {
                var start = new DateTime(date1.Year, 1, 1);
                days = (double) (new DateTime(date2.Year + 1, 1, 1) - start).Days / (date2.Year - date1.Year + 1);
            }
            else
            {
                // Within a year the divisor is 366 if both years are leap, or if only one is and
                // its Feb 29 lies between the dates inclusive. Otherwise it is 365.
                bool y1IsLeap = DateTime.IsLeapYear(date1.Year), y2IsLeap = DateTime.IsLeapYear(date2.Year);

                if (y1IsLeap && y2IsLeap)
                {
                    days = 366;
                }
                else if (y1IsLeap || y2IsLeap)
                {
                    var leapDay = new DateTime(y1IsLeap ? date1.Year : date2.Year, 2, 29);

                    if (date1 <= leapDay && date2 >= leapDay)
                        days = 366;
                }
            }

            return (date2 - date1).Days / days;
        }

        #endregion

        #region [Internal methods]

        /// <summary>
        /// Earliest date EOMONTH and EDATE may return; anything earlier is reported as a Number
        /// error.
        /// </summary>
        private static readonly DateTime minDate = new DateTime(1900, 1, 1);

        private static DateTime CheckDateTime(DateTime value)
        {
            if (value < minDate)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid date value.");

            return value;
        }

        #endregion

        /// <summary>
        /// NOW and TODAY take no parameters. NETWORKDAYS marks only its two date parameters as
        /// spillable, so the holidays argument reaches the handler as one value.
        /// </summary>
        public static void RegisterAll(ExpressionParser parser)
        {
            parser.RegisterFunction("DATE", 3, DateTimeFunctions.Date, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("DATEVALUE", 1, DateTimeFunctions.DateValue, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("DAY", 1, DateTimeFunctions.Day, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("HOUR", 1, DateTimeFunctions.Hour, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("MINUTE", 1, DateTimeFunctions.Minute, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("MONTH", 1, DateTimeFunctions.Month, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("NOW", 0, DateTimeFunctions.Now, ParametersInfo.Empty);
            parser.RegisterFunction("YEAR", 1, DateTimeFunctions.Year, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("DATEDIF", 3, DateTimeFunctions.DateDif, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("DAYS", 2, DateTimeFunctions.Days, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("SECOND", 1, DateTimeFunctions.Second, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("TIME", 3, DateTimeFunctions.Time, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("TIMEVALUE", 1, DateTimeFunctions.TimeValue, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("TODAY", 0, DateTimeFunctions.Today, ParametersInfo.Empty);
            parser.RegisterFunction("WEEKDAY", 1, 2, DateTimeFunctions.Weekday, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("YEARFRAC", 2, 3, DateTimeFunctions.YearFrac, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("EOMONTH", 2, DateTimeFunctions.Eomonth, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("EDATE", 2, DateTimeFunctions.Edate, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("WEEKNUM", 1, 2, DateTimeFunctions.WeekNum, ParametersInfo.AllSpillableParameters);
            parser.RegisterFunction("NETWORKDAYS", 2, 3, DateTimeFunctions.NetWorkdays, ParametersInfo.FromSpillableParameters(0, 1));
            parser.RegisterFunction("DAYS360", 2, 3, DateTimeFunctions.Days360, ParametersInfo.AllSpillableParameters);
        }

        /// <summary>
        /// Parameters are truncated toward zero. Years below 1900 get 1900 added, so 124 means
        /// 2024. Month and day are added as offsets from January 1, so out-of-range values roll
        /// over: DATE(2024,13,1) is 2025-01-01 and DATE(2024,3,0) is 2024-02-29.
        /// </summary>
        public static object Date(IList<Expression> parameters, ExpressionContext context)
        {
            int year = (int) parameters[0].EvaluateAsDouble(context);

            if (year < 1900)
                year = year + 1900;

            DateTime date = new DateTime(year, 1, 1);
            date = date.AddMonths((int) parameters[1].EvaluateAsDouble(context) - 1);
            return date.AddDays((int) parameters[2].EvaluateAsDouble(context) - 1);
        }

        /// Converts a text representation of a date to an OLE Automation value.
        public static object DateValue(IList<Expression> parameters, ExpressionContext context)
        {
            // The OLE Automation value counts days with the time as a fraction, so casting to int
            // and back drops the time of day.
            DateTime date = parameters[0].EvaluateAsDateTime(context);
            return (double) (int) date.ToOADate();
        }

        public static object Day(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            return dateTime.Day;
        }

        public static object Hour(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime =parameters[0].EvaluateAsDateTime(context);
            return dateTime.Hour;
        }

        public static object Minute(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            return dateTime.Minute;
        }

        public static object Month(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            return dateTime.Month;
        }

        public static object Now(IList<Expression> parameters, ExpressionContext context)
        {
            // Returns the local DateTime including the time of day, not a serial number.
            return DateTime.Now;
        }

        public static object Year(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            return dateTime.Year;
        }

        /// <summary>
        /// Units are case-insensitive. Y and M count whole months and subtract one when the end
        /// day-of-month is before the start day. Example: 2020-05-15 to 2023-05-14 is 36-1=35
        /// months, and Y gives 35/12=2 by integer division.
        /// </summary>
        public static object DateDif(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime d1 = parameters[0].EvaluateAsDateTime(context);
            DateTime d2 = parameters[1].EvaluateAsDateTime(context);
            string type = parameters[2].EvaluateAsString(context);

            // Equal dates are allowed and give 0 for every unit.
            if (d1 > d2)
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "End date must be equal or greater than start date.");

            if (String.IsNullOrEmpty(type))
                throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Unit cannot be null or empty.");

            switch (type.ToUpperInvariant())
            {
                case "Y":
                    int months = (d2.Year - d1.Year) * 12 + d2.Month - d1.Month;
                    return ((d2.Day >= d1.Day) ? months : (months - 1)) / 12;
                case "M":
                    int d = (d2.Year - d1.Year) * 12 + d2.Month - d1.Month;
                    return (d2.Day >= d1.Day ? d : (d - 1));
                case "D":
                    return (d2 - d1).Days;
                case "MD":
                    // Ignores months and years. When the end day is earlier it wraps as if the
                    // month had 31 days: Jan 30 to Mar 2 gives 2+(31-30)=3.
                    return d2.Day >= d1.Day ? d2.Day - d1.Day : d2.Day + (31 - d1.Day);
                case "YM":
                    // Ignores years. Adding 12 and taking the remainder keeps the result in 0..11:
                    // Nov 20 to Feb 10 gives 2+(12-11)-1=2.
                    return ((d2.Month >= d1.Month
                        ? d2.Month - d1.Month
                        : d2.Month + (12 - d1.Month)) - (d2.Day < d1.Day ? 1 : 0) + 12) % 12;
                case "YD":
                    // Ignores years, comparing day-of-year and wrapping with 365 when the end's
                    // day-of-year is earlier.
                    return d2.DayOfYear >= d1.DayOfYear ? d2.DayOfYear - d1.DayOfYear : d2.DayOfYear + (365 - d1.DayOfYear);
            }

            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid unit value.");
        }

        public static object Days(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime d1 = parameters[0].EvaluateAsDateTime(context);
            DateTime d2 = parameters[1].EvaluateAsDateTime(context);
            // The first argument is the end date, so the result is positive when it is later.
            // TimeSpan.Days keeps only whole days, so 1.5 days gives 1.
            return (d1 - d2).Days;
        }

        /// Returns the second (0-59).
        public static object Second(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            // Only the Seconds and Milliseconds parts are read. Exactly 500 milliseconds keeps the
            // current second.
            var timeSpan = dateTime.TimeOfDay;

            // Milliseconds above 500 round up, so 59.6 seconds carries into the next minute and returns 0.
            return timeSpan.Milliseconds > 500 ? (timeSpan.Seconds + 1) % 60 : timeSpan.Seconds;
        }

        public static object Time(IList<Expression> parameters, ExpressionContext context)
        {
            int h = (int) parameters[0].EvaluateAsDouble(context);
            int m = (int) parameters[1].EvaluateAsDouble(context);
            int s = (int) parameters[2].EvaluateAsDouble(context);

            // Building from the default DateTime lets overflow carry between units: TIME(0,90,0)
            // is 1:30. Only TimeOfDay is used below, so whole days drop out and TIME(25,0,0) is
            // 1:00.
            DateTime d = new DateTime().AddHours(h).AddMinutes(m).AddSeconds(s);

            // Decodes serial 0 in the workbook's 1900 or 1904 date system, read through the caller
            // cell's parents. It adds the time to that date and lets the context convert the sum
            // back to a number. This requires the context to be a SpreadsheetExpressionContext, or
            // the cast throws.
            var decodedDateTime = GemBox.Spreadsheet.Utilities.GetDecodedDateTime(0, ((SpreadsheetExpressionContext) context).CallerCell.Parent.Parent.Use1904DateSystem);
            return context.ConvertDateToDouble(decodedDateTime + d.TimeOfDay);
        }

        /// Converts a time in the form of text to a serial number.
        public static object TimeValue(IList<Expression> parameters, ExpressionContext context)
        {
            // Only the time of day of the parsed value is used, and its date part is discarded.
            DateTime time = parameters[0].EvaluateAsDateTime(context);
            var decodedDateTime = GemBox.Spreadsheet.Utilities.GetDecodedDateTime(0, ((SpreadsheetExpressionContext) context).CallerCell.Parent.Parent.Use1904DateSystem);
            return context.ConvertDateToDouble(decodedDateTime + time.TimeOfDay);
        }

        /// Returns the current date.
        public static object Today(IList<Expression> parameters, ExpressionContext context)
        {
            // Subtracting the time of day leaves midnight of the current local date, returned as a
            // DateTime.
            DateTime dateTime = DateTime.Now;
            return dateTime - dateTime.TimeOfDay;
        }

        /// Returns a number from 1 to 7 identifying the day of the week of a date.
        public static object Weekday(IList<Expression> parameters, ExpressionContext context)
        {
            // DayOfWeek runs from Sunday=0 to Saturday=6, and every case maps it onto the
            // numbering the type selects.
            DayOfWeek dow = parameters[0].EvaluateAsDateTime(context).DayOfWeek;

            int type = parameters.Count > 1 ? (int) parameters[1].EvaluateAsDouble(context) : 1;

            switch (type)
            {
                case 1:
                    // Type 1 numbers Sunday=1 through Saturday=7.
                    return (int) (dow + 1);
                case 2:
                    // Type 2 numbers Monday=1 through Sunday=7.
                    return dow == DayOfWeek.Sunday ? 7 : (int) dow;
                case 3:
                    // Type 3 numbers Monday=0 through Sunday=6.
                    return dow == DayOfWeek.Sunday ? 6 : (int) (dow - 1);
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    // For types 11 to 17, type-10 is the week's first day, from Monday (1) to
                    // Sunday (7, which the arithmetic treats as 0 minus 7). Example, type 13
                    // (Wednesday first): Tuesday gives 2-3=-1, so 7, and Wednesday gives 0, so 1.
                    int weekday = (int) (dow) - (type - 10);
                    return (weekday < 0) ? (8 + weekday) : (weekday + 1);
            }

            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Return_Type parameter is out of range.");
        }

        /// YEARFRAC(start_date, end_date, [basis])
        /// Returns the year fraction representing the number of whole days between start_date and end_date (which are Date/Time data 
        /// types) using the specified basis.
        public static object YearFrac(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime d1 = parameters[0].EvaluateAsDateTime(context);
            DateTime d2 = parameters[1].EvaluateAsDateTime(context);
            // The dates are swapped so that every helper sees the earlier date first and the
            // result is never negative. Basis 0 is US 30/360, 1 actual/actual, 2 actual/360, 3
            // actual/365 and 4 European 30/360. Example, basis 3: 2023-01-01 to 2023-07-01 is
            // 181/365≈0.496.
            int basis = parameters.Count == 3 ? (int) parameters[2].EvaluateAsDouble(context) : 0;

            if (d1 > d2)
            {
                var temp = d1;
                d1 = d2;
                d2 = temp;
            }

            switch (basis)
            {
                case 0:
                    return YearFraction_30U360(d1, d2);
                case 1:
                    return YearFraction_ActualActual(d1, d2);
                case 2:
                    return (d2 - d1).Days / 360.0;
                case 3:
                    return (d2 - d1).Days / 365.0;
                case 4:
                    return YearFraction_30E360(d1, d2);
            }

            throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Invalid 'Basis' value.");
        }

        /// Returns the serial number of the last day of the month before or after a specified number of months.
        public static object Eomonth(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            int months = (int) parameters[1].EvaluateAsDouble(context);

            // AddMonths clamps to the target month's last valid day. Resetting to day 1 before
            // adding the final month keeps the end-of-month step exact. From 2024-01-31 with
            // months=1: Feb 29, then Feb 1, Mar 1, and back one day to Feb 29.
            var tempDateTime = dateTime.Date.AddMonths(months);
            tempDateTime = new DateTime(tempDateTime.Year, tempDateTime.Month, 1);
            tempDateTime = tempDateTime.AddMonths(1).AddDays(-1);

            return CheckDateTime(tempDateTime);
        }

        /// Returns the serial number of the date that is the indicated number of months before or after the start date.
        public static object Edate(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            int months = (int) parameters[1].EvaluateAsDouble(context);
            // The time of day is dropped, and AddMonths clamps the day: 2024-01-31 plus one month
            // is 2024-02-29.
            return CheckDateTime(dateTime.Date.AddMonths(months));
        }

        /// == Weeknum ==
        /// Returns the number representing the week of the year for the specified date. Weeknum can be 
        /// calculated in either of two ways. The week containing January 1 is considered the first week of the year. 
        /// However, in Europe, weeks are numbered according to ISO 8601 —the week containing the first 
        /// Thursday of the year is considered the first week of the year.
        public static object WeekNum(IList<Expression> parameters, ExpressionContext context)
        {
            DateTime dateTime = parameters[0].EvaluateAsDateTime(context);
            // Week 1 is the week containing January 1 (CalendarWeekRule.FirstDay) for every type
            // except 21.
            int returnType = parameters.Count > 1 ? (int) parameters[1].EvaluateAsDouble(context) : 1;

            DayOfWeek weekStart;

            switch (returnType)
            {
                case 1:
                case 2:
                    // 1 maps to Sunday and 2 to Monday.
                    weekStart = (DayOfWeek) (0 + returnType - 1);
                    break;

                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                    // 11 maps to Monday through 16 to Saturday.
                    weekStart = (DayOfWeek) (1 + returnType - 11);
                    break;

                case 17:
                    weekStart = DayOfWeek.Sunday;
                    break;

                case 21:
                    // Type 21 numbers weeks from Monday with a four-day first week. Monday to
                    // Wednesday move three days forward to the Thursday to Saturday of the same
                    // week, so the whole week gets one number. Example: Monday 2007-12-31 is
                    // counted as Thursday 2008-01-03, week 1, where it would otherwise get 53.
                    var dow = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(dateTime);
                    if (dow >= DayOfWeek.Monday && dow <= DayOfWeek.Wednesday)
                        dateTime = dateTime.AddDays(3);

                    return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTime,
                        CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                default:
                    throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number, "Return_type is out of range.");
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstDay, weekStart);
        }

        /// Returns the number of whole working days between start_date and end_date. Working days exclude Saturday, 
        /// Sunday, and any dates identified in holidays. Use NETWORKDAYS to calculate employee benefits that 
        /// accrue based on the number of days worked during a specific term. 
        public static object NetWorkdays(IList<Expression> parameters, ExpressionContext context)
        {
            var startDate = parameters[0].EvaluateAsDateTime(context).Date;
            var endDate = parameters[1].EvaluateAsDateTime(context).Date;

            var holidays = new List<DateTime>();
            if (parameters.Count > 2)
                ExpressionValueConvert.ToDateTimeList(parameters[2].Evaluate(context), holidays, context);

            // Reversed dates are counted forward and negated at the end. Equal dates are not
            // reversed.
            bool isReversed = startDate > endDate;
            if (isReversed)
                Util.Swap(ref startDate, ref endDate);

            // Five weekdays per seven days, corrected for where the start and end fall in the
            // week. Example: Monday 2024-01-01 to Friday 2024-01-12 gives (11*5-(1-5)*2)/7=63/7=9,
            // plus 1 = 10 working days.
            var diff = (int) (1 + ((endDate - startDate).TotalDays * 5 - (int) (startDate.DayOfWeek - endDate.DayOfWeek) * 2) / 7);

            if (endDate.DayOfWeek == DayOfWeek.Saturday)
                diff--;

            if (startDate.DayOfWeek == DayOfWeek.Sunday)
                diff--;

            // Holidays falling on a weekend, or outside the range, are not subtracted because they
            // were never counted.
            diff -= holidays
                .Select(h => h.Date)
                .Where(date => date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                .Count(h => startDate <= h && h <= endDate);

            return isReversed ? -diff : diff;
        }

        public static object Days360(IList<Expression> parameters, ExpressionContext context)
        {
            var startDate = parameters[0].EvaluateAsDateTime(context).Date;
            var endDate = parameters[1].EvaluateAsDateTime(context).Date;
            // A third argument of true selects the European method; a false or absent argument
            // selects the US method.
            bool isEurope = parameters.Count == 3 && parameters[2].EvaluateAsBool(context);

            // Both helpers expect the earlier date first, so reversed dates are counted forward
            // and negated. Equal dates take the second branch and give 0.
            if (isEurope)
            {
                if (startDate < endDate)
                    return DaysBetween_30E360(startDate, endDate);

                return -DaysBetween_30E360(endDate, startDate);
            }

            if (startDate < endDate)
                return DaysBetween_30U360(startDate, endDate);

            return -DaysBetween_30U360(endDate, startDate);
        }
    }
}
