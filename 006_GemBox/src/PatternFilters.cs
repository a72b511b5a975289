/*
 * Builds Selector objects that test a ConfigNode's attributes. Each factory stores its arguments
 * in a small filter object and wraps one of its match methods in a Predicate, together with a
 * description built from resource strings and the lowercased name or pattern. For pattern filters,
 * the last character of the pattern selects the comparison and is stripped to get the attribute
 * name. A pattern ending in any other character is used whole with an exact match. Comparisons are
 * ordinal and case-insensitive.
 */
using System;

internal static class PatternFilters {
    /// <summary>
    /// Drops the operator character; an empty string throws ArgumentOutOfRangeException.
    /// </summary>
    private static string TrimLast(string value) {
        return value.Substring(0, (value.Length - 1));
    }

    public static Selector CreateNameFilter(string name) {
        var filter = new NameFilter();
        filter.Name = name;
        // Lowercasing affects only the description, since matching calls HasAttribute with Name as
        // given.
        return new SelectorSource( PackedVersion.Default, ResourceStrings.GetString( -1865222408 ) + filter.Name.ToLowerInvariant() + ResourceStrings.GetString( -1865222878 ), new Predicate<ConfigNode>( filter.MatchName ) );
    }

    public static Selector CreatePatternFilter(string pattern, string value) {
        var filter = new PatternFilter();
        filter.Pattern = pattern;
        filter.Value = value;
        var text = ResourceStrings.GetString( -1865222408 ) + filter.Pattern.ToLowerInvariant() + ResourceStrings.GetString( -1865223430 ) + filter.Value + ResourceStrings.GetString( -1865222878 );
        // An empty pattern throws IndexOutOfRangeException here. For example, "lang|" with value
        // "en" tests attribute "lang" through MatchEqual.
        switch (filter.Pattern[filter.Pattern.Length - 1])
        {
            case '~':
                return new SelectorSource( PackedVersion.Default, text, new Predicate<ConfigNode>( filter.MatchEqualFold ) );
            case '|':
                return new SelectorSource( PackedVersion.Default, text, new Predicate<ConfigNode>( filter.MatchEqual ) );
            case '^':
                return new SelectorSource( PackedVersion.Default, text, new Predicate<ConfigNode>( filter.MatchPrefix ) );
            case '$':
                return new SelectorSource( PackedVersion.Default, text, new Predicate<ConfigNode>( filter.MatchSuffix ) );
            case '*':
                return new SelectorSource( PackedVersion.Default, text, new Predicate<ConfigNode>( filter.MatchContains ) );
            default:
                return new SelectorSource( PackedVersion.Default, text, new Predicate<ConfigNode>( filter.MatchWhole ) );
        }
    }

    private sealed class NameFilter {
        public string Name;
        public NameFilter() {
        }
        internal bool MatchName(ConfigNode node) {
            return node.HasAttribute( Name );
        }
    }

    private sealed class PatternFilter {
        public string Pattern;
        public string Value;
        public PatternFilter() {
        }
        internal bool MatchEqualFold(ConfigNode node) {
            return XmlTextHelper.ContainsWord( node.GetAttributeOr( TrimLast( Pattern ), string.Empty ), Value, StringComparison.OrdinalIgnoreCase );
        }
        internal bool MatchEqual(ConfigNode node) {
            // The dash operator matches the value itself or the value followed by a hyphen.
            var attribute = node.GetAttributeOr( TrimLast( Pattern ), string.Empty );
            return string.Equals( attribute, Value, StringComparison.OrdinalIgnoreCase ) || attribute.StartsWith( Value + "-", StringComparison.OrdinalIgnoreCase );
        }
        internal bool MatchPrefix(ConfigNode node) {
            // A missing attribute reads as the empty string, so with an empty Value the prefix,
            // suffix and contains tests succeed even for nodes lacking the attribute.
            return node.GetAttributeOr( TrimLast( Pattern ), string.Empty ).StartsWith( Value, StringComparison.OrdinalIgnoreCase );
        }
        internal bool MatchSuffix(ConfigNode node) {
            return node.GetAttributeOr( TrimLast( Pattern ), string.Empty ).EndsWith( Value, StringComparison.OrdinalIgnoreCase );
        }
        internal bool MatchContains(ConfigNode node) {
            return node.GetAttributeOr( TrimLast( Pattern ), string.Empty ).IndexOf( Value, StringComparison.OrdinalIgnoreCase ) >= 0;
        }
        internal bool MatchWhole(ConfigNode node) {
            // The whole pattern is used as the attribute name because no operator character was
            // recognised.
            return string.Equals( node.GetAttributeOr( Pattern, string.Empty ), Value, StringComparison.OrdinalIgnoreCase );
        }
    }
}
