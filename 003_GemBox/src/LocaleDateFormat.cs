/*
 * Builds date, time and combined date-time format patterns from a culture's DateTimeFormatInfo.
 * Integer style codes 0 to 3 choose between short and long forms.
 */
using System.Globalization;

internal sealed class LocaleDateFormat
{
    public LocaleDateFormat()
    {
    }

    public static string GetDateTimePattern(int dateStyle, int timeStyle, CultureInfo culture)
    {
        string str = GetDatePattern(dateStyle, culture);
        string str2 = GetTimePattern(timeStyle, culture);
        // For right-to-left cultures the time part comes before the date part. The same separator
        // label goes between them in both orders.
        if (culture.TextInfo.IsRightToLeft)
        {
            return str2 + StringTable.GetLabel(-535622646) + str;
        }
        return str + StringTable.GetLabel(-535622646) + str2;
    }

    public static string GetDatePattern(int style, CultureInfo culture)
    {
        DateTimeFormatInfo dateTimeFormat = culture.DateTimeFormat;
        // Style 0 is the long pattern and style 1 is the long pattern with one label removed and
        // the result trimmed. Style 2 is the short pattern and style 3 is the short pattern with
        // two label replacements. Any other value falls back to the short pattern.
        switch (style)
        {
            case 3:
                return dateTimeFormat.ShortDatePattern.Replace(StringTable.GetLabel(-535705097), StringTable.GetLabel(-535705303)).Replace(StringTable.GetLabel(-535814318), StringTable.GetLabel(-535814323));
            case 2:
                return dateTimeFormat.ShortDatePattern;
            case 1:
                return dateTimeFormat.LongDatePattern.Replace(StringTable.GetLabel(-535814330), string.Empty).Trim();
            case 0:
                return dateTimeFormat.LongDatePattern;
            default:
                return dateTimeFormat.ShortDatePattern;
        }
    }

    public static string GetTimePattern(int style, CultureInfo culture)
    {
        DateTimeFormatInfo dateTimeFormat = culture.DateTimeFormat;
        // Only style 3 gives the short time pattern. Every other value, including unknown ones,
        // gives the long pattern.
        if (style == 3)
        {
            return dateTimeFormat.ShortTimePattern;
        }
        return dateTimeFormat.LongTimePattern;
    }
}
