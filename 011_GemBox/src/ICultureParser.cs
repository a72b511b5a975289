/*
 * Culture-aware parsing of a path into IColorSpace values or FontStyle2 items, one at a time or
 * all at once; the culture may be null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

internal interface ICultureParser
{
    /// <summary>
    /// NotNullWhen(true) means result is non-null whenever this returns true.
    /// </summary>
    bool TryParse(string path, CultureInfo? culture, FontStyle2 value, [NotNullWhen(true)] out IColorSpace? result);
    IEnumerable<IColorSpace> ParseAll(string path, CultureInfo? culture);
    IEnumerable<FontStyle2> ParseAllItems(string path, CultureInfo? culture);
    IEnumerator<IColorSpace> GetEnumerator();
}
