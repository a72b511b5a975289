/// <summary>
/// Static helpers for URL strings: building System.Uri objects, escaping and unescaping, testing
/// prefixes and extensions, and cutting out the last path segment, the query string and its
/// key-value pairs. Several of them return null instead of throwing when the piece they look for is
/// absent or the string does not parse.
/// </summary>
internal static class UrlHelper {
    private static readonly char[] QuerySeparators = new char[]{'&'};
    private static readonly char[] PathSeparators = new char[]{'/', '\\'};
    public static System.Uri CreateUri(string url) {
        // One specific resource string is replaced by another before parsing; HasLocalScheme tests
        // for that replacement as a prefix.
        if (url == ResourceStrings.ResolveString(1898397001)) {
            url = ResourceStrings.ResolveString(1898188397);
        }
        return new System.Uri(url);
    }
    public static string EscapeUri(string url) {
        return System.Uri.EscapeUriString(url);
    }
    public static string UnescapeUri(string url) {
        return System.Uri.UnescapeDataString(url);
    }
    public static string ExtractLocalPath(string url) {
        System.Uri uri;
        // Relative or unparsable input gives null; otherwise the unescaped local path plus the
        // fragment is returned.
        if (!System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)) {
            return null;
        }
        return UnescapeUri(uri.LocalPath + uri.Fragment);
    }
    public static string NormalizeUri(string url) {
        System.Uri uri;
        // Accepts relative as well as absolute input, then escapes the parsed Uri's string form.
        if (!System.Uri.TryCreate(url, System.UriKind.RelativeOrAbsolute, out uri)) {
            return null;
        }
        return EscapeUri(uri.ToString());
    }
    public static bool HasLocalScheme(string url) {
        return url.StartsWith(ResourceStrings.ResolveString(1898188397), System.StringComparison.Ordinal);
    }
    public static bool HasWebScheme(string url) {
        return url.StartsWith(ResourceStrings.ResolveString(1898113044), System.StringComparison.Ordinal) || url.StartsWith(ResourceStrings.ResolveString(1898113034), System.StringComparison.Ordinal);
    }
    public static bool HasFileExtension(string url) {
        // Looks for a dot anywhere in the last five characters, or in the whole string when it is
        // shorter. For example, "a/b.png" ends in "b.png" and gives true.
        return url.Substring(System.Math.Max(0, url.Length - 5)).Contains('.');
    }
    public static string GetLastSegment(string url) {
        int index = url.LastIndexOfAny(PathSeparators);
        // Null when there is no separator or the string ends with one. For example, "a/b\\c.txt"
        // gives "c.txt".
        if (index < 0 || index >= url.Length - 1) {
            return null;
        }
        return url.Substring(index + 1);
    }
    public static string GetQueryString(string url) {
        int index = url.IndexOf('?');
        // Uses the first '?' and returns null when there is none or nothing follows it.
        if (index < 0 || index == url.Length - 1) {
            return null;
        }
        return url.Substring(index + 1);
    }
    /// <summary>
    /// Runs lazily, so the URL is only read when enumerated. Empty pieces and pairs with no '=' or
    /// nothing after it are skipped, and the value keeps any later '='. For example,
    /// "x?a=1&amp;b=&amp;c=p=q" yields (a, 1) and (c, p=q).
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> ParseQueryPairs(string url) {
        string query = GetQueryString(url);
        if (query == null) {
            yield break;
        }
        foreach (string pair in query.Split(QuerySeparators, System.StringSplitOptions.RemoveEmptyEntries)) {
            int index = pair.IndexOf('=');
            if (index < 0 || index == pair.Length - 1) {
                continue;
            }
            yield return new System.Collections.Generic.KeyValuePair<string, string>(pair.Substring(0, index), pair.Substring(index + 1));
        }
    }
    internal static System.Uri ToAbsoluteUri(string url) {
        if (url == null) {
            return null;
        }
        System.Uri uri;
        if (!System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)) {
            // Input that is not an absolute URI is treated as a file path and resolved against the
            // current directory; an invalid path throws.
            uri = new System.Uri(System.IO.Path.GetFullPath(url));
        }
        return uri;
    }
}
