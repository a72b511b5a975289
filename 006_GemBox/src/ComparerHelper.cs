/*
 * Returns a case-insensitive string comparer: culture-aware when a culture is given, ordinal
 * otherwise.
 */
using System;
using System.Globalization;

internal static class ComparerHelper
{
    public static StringComparer GetComparer(CultureInfo culture)
    {
        if (culture != null)
        {
            return StringComparer.Create(culture, ignoreCase: true);
        }
        return StringComparer.OrdinalIgnoreCase;
    }
}
