/*
 * Formats a value with the given format string and culture when it implements IFormattable; any
 * other value falls back to its plain ToString, ignoring both.
 */
#region Imports

using System;
using System.Globalization;

#endregion

namespace GemBox.Spreadsheet.NumberFormatParser.NumberFormatParts
{
    internal static class NumberFormatUtilities
    {
        public static string Format(object value, string format, CultureInfo provider)
        {
            IFormattable valueAsFormattable = value as IFormattable;
            return (valueAsFormattable != null ? valueAsFormattable.ToString(format, provider) : value.ToString());
        }
    }
}
