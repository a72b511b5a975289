
internal static class CultureComparers
{
    /// <summary>
    /// A null culture falls back to the ordinal comparer. Both branches ignore case.
    /// </summary>
    public static System.StringComparer GetComparer(System.Globalization.CultureInfo culture)
    {
        if (culture != null)
        {
            return System.StringComparer.Create(culture, true);
        }
        return System.StringComparer.OrdinalIgnoreCase;
    }
}
