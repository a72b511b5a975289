/// <summary>
/// Combines two rule matchers so that a node matches only when both parts match. The constructor
/// rejects a null part. TryMatch tries the first part and, because of the short-circuit, tries the
/// second only if the first succeeds; on success it returns this composite, not either part, and
/// otherwise null. Combine adds the two parts' categories, and ToString joins their texts, first
/// part then second.
/// </summary>
internal class CompositeMatcher : IRuleMatcher {
    private readonly IRuleMatcher first;
    private readonly IRuleMatcher second;

    public CompositeMatcher(IRuleMatcher first, IRuleMatcher second) {
        if (first is null)
            throw new System.ArgumentNullException(StringTable.bvwc(-1060921084));

        Guard2.NotNull(second, StringTable.bvwc(-1060921057));

        this.first = first;
        this.second = second;
    }

    public IRuleMatcher GetFirst() => first;
    public IRuleMatcher GetSecond() => second;

    public MatchCategory Combine() => GetFirst().Combine() + GetSecond().Combine();

    public virtual bool TryMatch(MarkupNode node, out IRuleMatcher matcher) => (matcher = (GetFirst().TryMatch(node, out _) &&
        GetSecond().TryMatch(node, out _)) ? this : null) is not null;

    public override string ToString() => string.Concat(GetFirst().ToString(), GetSecond().ToString());
}
