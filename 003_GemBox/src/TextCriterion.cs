/// <summary>
/// Matches a cell value against a wildcard pattern and inverts the result for any operator other
/// than Equal.
/// </summary>
internal sealed class TextCriterion : Criterion {
    private readonly ComparisonOperator comparison;
    private WildcardMatcher matcher;
    public TextCriterion(string pattern, ComparisonOperator comparison) {
        this.comparison = comparison;
        matcher = new WildcardMatcher(pattern);
    }
    public bool TryMatch(object value, CellEvaluator evaluator) {
        // Error values never match, whichever operator is set.
        if (value is ErrorResult) {
            return false;
        }
        // Converts with the invariant culture so numbers compare the same on every locale; a null
        // value becomes an empty string.
        bool matches = matcher.IsMatch(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        if (comparison != ComparisonOperator.Equal) {
            return !matches;
        }
        return matches;
    }
}
