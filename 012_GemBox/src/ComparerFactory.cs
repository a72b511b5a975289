internal static class ComparerFactory
{
    public static System.StringComparer GetComparer(System.Globalization.CultureInfo culture)
    {
        // A null culture falls back to ordinal case-insensitive comparison. Otherwise comparison
        // follows that culture's casing rules, so results can differ between cultures.
        return (culture is null) ? System.StringComparer.OrdinalIgnoreCase : System.StringComparer.Create(culture, true);
    }
}
