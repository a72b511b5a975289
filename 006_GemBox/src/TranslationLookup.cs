/// <summary>
/// Finds a style property by key. A value set on the given ComputedStyle wins. One inheritable key
/// is then searched up the parent chain, and any other result comes from a two-entry default table.
/// </summary>
internal static class TranslationLookup {
    private static readonly System.Collections.Generic.Dictionary<string, string> defaults = new System.Collections.Generic.Dictionary<string, string>(){{ ResourceStrings.GetString(-1865340814), ResourceStrings.GetString(-1865221961) }, { ResourceStrings.GetString(-1865340831), ResourceStrings.GetString(-1865193199) }};

    private static bool IsInherited(string key) {
        if (key == ResourceStrings.GetString(-1865340831)) {
            return true;
        }

        return false;
    }

    public static string Lookup(string key, ComputedStyle style) {
        if (style.Contains(key)) {
            return style[key];
        }

        if (IsInherited(key)) {
            for (ComputedStyle parent = style.GetParent(); parent != null; parent = parent.GetParent()) {
                if (parent.Contains(key)) {
                    return parent[key];
                }
            }
        }

        // A key that isn't in the style, its parents or the defaults throws KeyNotFoundException
        // here.
        return defaults[key];
    }
}
