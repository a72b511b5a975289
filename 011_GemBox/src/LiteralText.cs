using System;
using System.Runtime.CompilerServices;

/// <summary>
/// A matcher holding literal text that never resolves to another matcher.
/// </summary>
internal sealed class LiteralText : IRuleMatcher {
    private readonly String text;

    /// <summary>
    /// The text is returned unchanged by ToString.
    /// </summary>
    internal LiteralText(String text) {
        this.text = text;
    }

    [SpecialName]
    public MatchCategory GetKind() {
        return MatchCategory.bwie;
    }

    /// <summary>
    /// Always fails and yields null, because literal text has no other matcher to resolve to.
    /// </summary>
    public Boolean TryResolve(MarkupNode node, out IRuleMatcher matcher) {
        matcher = null;
        return false;
    }

    public override String ToString() {
        return text;
    }
}
