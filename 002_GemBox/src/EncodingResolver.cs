/// <summary>
/// Looks up a text encoding by name. If the lookup fails and fallback is allowed, it removes a
/// resource-defined substring from the name and tries three prefix rewrites. If none of those
/// matches, it does one last strict lookup, and a failure there is reported as a FormatException.
/// </summary>
internal static class EncodingResolver {
    public static System.Text.Encoding ResolveEncoding(string name, bool allowFallback) {
        try {
            return System.Text.Encoding.GetEncoding(name);
        } catch (System.ArgumentException ex) {
            if (!allowFallback) {
                throw new System.FormatException(ex.Message);
            }
            name = name.Replace(ResourceStrings.ResolveString(1898437289), string.Empty);
            int codePage;
            // A name that starts with the first prefix is read as a numeric code page from its
            // third character on, and Abs turns a negative number into its positive code page.
            if (name.StartsWith(ResourceStrings.ResolveString(1898178840), System.StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(2), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out codePage)) {
                return System.Text.Encoding.GetEncoding(System.Math.Abs(codePage));
            }
            if (name.StartsWith(ResourceStrings.ResolveString(1898178833), System.StringComparison.OrdinalIgnoreCase)) {
                return System.Text.Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : ResourceStrings.ResolveString(1898178827) + name.Substring(3));
            }
            if (name.StartsWith(ResourceStrings.ResolveString(1898178878), System.StringComparison.OrdinalIgnoreCase)) {
                return System.Text.Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : ResourceStrings.ResolveString(1898178864) + name.Substring(3));
            }
            // Passing false ends the recursion, so a failure on this last try becomes a
            // FormatException.
            return ResolveEncoding(name, false);
        }
    }
}
