/*
 * Builds iCalendar content lines of the form NAME;param;param:value from a ZoneValue key, optional
 * parameters and escaped values. The address, date, UID, DTSTAMP, RRULE, enum and duration
 * builders all funnel into BuildLine or BuildLineWithValues. The UID and DTSTAMP builders first
 * scan the record's existing lines, so they add a property only when it is absent. Dates are
 * always written in UTC basic form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Email;
using GemBox.Email.Calendar;

internal static class ICalendarWriter
{
    public static string FormatParameter(string vBase, string name)
    {
        // Parameter values are quoted but not escaped, so a quote inside the value is rejected.
        // ("CN", "Ann Lee") gives CN="Ann Lee".
        if (CharUtilities.Contains(name, '"'))
            throw new InvalidOperationException("Parameter value cannot contain a quotation mark.");

        return vBase + "=\"" + name + "\"";
    }

    public static string BuildLine(ZoneValue name, string value, IList<string> attributes)
    {
        // A null attribute list is treated as empty.
        attributes = attributes ?? new string[0];

        string str = CalendarComponentParser.EnumToKey<ZoneValue>(name);
        foreach (var attribute in attributes)
            str += ';' + attribute;

        return str + ':' + Unfold(value);
    }

    public static string BuildLineWithValues(ZoneValue name, IList<string> values, char valueSeparator, IList<string> attributes)
    {
        attributes = attributes ?? new string[0];

        string str = CalendarComponentParser.EnumToKey<ZoneValue>(name);
        foreach (var attribute in attributes)
            str += ';' + attribute;
        str += ':';

        // With no values the line ends at the colon, for example "RRULE:".
        if (values.Count == 0)
            return str;

        str += Unfold(values.First());
        // The separator goes in raw between escaped values. RRULE parts are therefore joined with
        // a plain ';', while a ';' inside a value becomes "\;".
        foreach (var value in values.Skip(1))
            str += valueSeparator + Unfold(value);

        return str;
    }

    public static string BuildAddressLine(ZoneValue name, MailAddress mailAddress)
    {
        var value = "MAILTO:" + mailAddress.Address;
        string[] attrs = null;
        if (!string.IsNullOrEmpty(mailAddress.DisplayName))
            attrs = new[] { FormatParameter("CN", mailAddress.DisplayName) };

        return BuildLine(name, value, attrs);
    }

    public static string BuildDateLine(ZoneValue name, DateTime dateTime, string[] attrs)
    {
        return BuildLine(name, FormatDateTime(dateTime), attrs);
    }

    public static string BuildUidLine(RecordBase obj)
    {
        // Returns null when the record already has a UID line, so callers must skip null results.
        if (FindLine(ZoneValue.Uid, obj) != null)
            return null;

        return BuildLine(ZoneValue.Uid, Guid.NewGuid().ToString(), null);
    }

    public static string BuildDtstampLine(RecordBase obj)
    {
        if (FindLine(ZoneValue.Dtstamp, obj) != null)
            return null;

        return BuildDateLine(ZoneValue.Dtstamp, DateTime.UtcNow, null);
    }

    public static string BuildVersionLine()
    {
        return BuildLine(ZoneValue.Version, "2.0", null);
    }

    public static string BuildProdidLine()
    {
        return BuildLine(ZoneValue.Prodid, "-//GemBox.Ltd//GemBox.Email//EN", null);
    }

    public static string BuildRruleLine(Frequency frequency, DateTime until)
    {
        var parameters = new List<string>
        {
            "FREQ=" + CalendarComponentParser.EnumToKey<Frequency>(frequency)
        };

        // MinValue and MaxValue both mean no end, so UNTIL is left out.
        if (until != DateTime.MinValue && until != DateTime.MaxValue)
            parameters.Add("UNTIL=" + FormatDateTime(until));

        return BuildLineWithValues(ZoneValue.Rrule, parameters, ';', null);
    }

    public static string BuildEnumLine<TEnum>(ZoneValue name, TEnum value)
    {
        return BuildLine(name, CalendarComponentParser.EnumToKey<TEnum>(value), null);
    }

    public static string BuildDurationLine(ZoneValue name, TimeSpan value)
    {
        // A negative span gets a leading minus, and parts use absolute values. For example, minus
        // 1 day 2 hours 30 minutes gives "-P1DT2H30M0S". The time part is always written, so zero
        // gives "PT0H0M0S", and milliseconds are dropped.
        string str = value < TimeSpan.Zero ? "-" : string.Empty;

        str += "P";

        if (Math.Abs(value.Days) > 0)
            str += Math.Abs(value.Days) + "D";

        str += "T";
        str += Math.Abs(value.Hours) + "H";
        str += Math.Abs(value.Minutes) + "M";
        str += Math.Abs(value.Seconds) + "S";

        return BuildLine(name, str, null);
    }

    private static string FindLine(ZoneValue name, RecordBase obj)
    {
        foreach (var line in obj.GetLines())
        {
            // A line matches when it starts with the key, compared case-insensitively.
            if (line.StartsWith(CalendarComponentParser.EnumToKey<ZoneValue>(name), StringComparison.InvariantCultureIgnoreCase))
                return line;
        }

        return null;
    }

    private static string FormatDateTime(DateTime dateTime)
    {
        // Values are converted to UTC first; ToUniversalTime treats Unspecified values as local.
        // The output has the shape yyyyMMddTHHmmssZ.
        return dateTime.ToUniversalTime().ToString(@"yyyyMMdd\THHmmss\Z", System.Globalization.CultureInfo.InvariantCulture);
    }

    private static string Unfold(string value)
    {
        // The backslash is escaped first so the backslashes added for newline, semicolon and comma
        // are not doubled again.
        return value
            .Replace("\\", @"\\")
            .Replace("\n", @"\n")
            .Replace(";", @"\;")
            .Replace(",", @"\,");
    }
}
