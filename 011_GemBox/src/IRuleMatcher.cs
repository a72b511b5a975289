/// <summary>
/// Matcher with a target category that may resolve a markup node to another matcher.
/// </summary>
internal interface IRuleMatcher
{
	MatchCategory GetTarget();

	bool TryResolve(MarkupNode node, out IRuleMatcher matcher);
}
