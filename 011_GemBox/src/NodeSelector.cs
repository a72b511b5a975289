/// <summary>
/// Matches markup nodes against a stored predicate and labels each selector with a category and a
/// display text that ToString returns. TryMatch runs the predicate and hands back the selector
/// itself as the matched component. Factory methods build predicates that compare a node's name,
/// any of its class names or its id value, ignoring case.
/// </summary>
internal sealed class NodeSelector : IRuleMatcher
{
    private readonly MatchCategory category;
    private readonly string text;
    private readonly global::System.Predicate<MarkupNode> match;

    internal NodeSelector(MatchCategory token, string name, global::System.Predicate<MarkupNode> match)
    {
        category = token;
        text = name;
        this.match = match;
    }

    /// <summary>
    /// The two all-nodes selectors accept any node, including null. The unnamed one has null text,
    /// so its ToString returns null.
    /// </summary>
    public static readonly NodeSelector AllNodes = new NodeSelector(MatchCategory.All, StringTable.Get(-1060750686), static (MarkupNode origin) => {
        return true;
    });

    public static readonly NodeSelector AllNodesUnnamed = new NodeSelector(MatchCategory.Unnamed, null, static (MarkupNode origin) => {
        return true;
    });
    public MatchCategory SelectorKind()
    {
        return category;
    }

    /// <summary>
    /// component is this selector on a match and null otherwise. The factory predicates call
    /// methods on origin, so they need a non-null node.
    /// </summary>
    public bool TryMatch(MarkupNode? origin, out IRuleMatcher? component)
    {
        component = match(origin) ? this : null;
        return component is not null;
    }

    public override string ToString()
    {
        return text;
    }

    /// <summary>
    /// The display text is lowercased, but matching uses the name as given with OrdinalIgnoreCase,
    /// so Div matches both div and DIV.
    /// </summary>
    public static NodeSelector ByName(string name)
    {
        string nameLoCa = name;
        return new NodeSelector(
            MatchCategory.Name,
            nameLoCa.ToLowerInvariant(),
            (MarkupNode origin) => string.Equals(origin.GetName(),
                nameLoCa,
                global::System.StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Matches when any class name equals the lowercased key, ignoring case. A node with no class
    /// names never matches.
    /// </summary>
    public static NodeSelector ByTag(string keyPath)
    {
        var name = keyPath;
        name = name.ToLowerInvariant();
        return new NodeSelector(
            MatchCategory.Tag,
            StringTable.Get(-1060721481) + name,
            (MarkupNode origin) => {
                var origPath = origin.GetClassNames();
                foreach (var key in origPath)
                {
                    if (string.Equals(key, name, global::System.StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            });
    }

    public static NodeSelector ByValue(string type)
    {
        string typeLoCa = type;
        return new NodeSelector(
            MatchCategory.Value,
            StringTable.Get(-1060658825) + typeLoCa.ToLowerInvariant(),
            (MarkupNode origin) => string.Equals(origin.GetIdValue(),
                typeLoCa,
                global::System.StringComparison.OrdinalIgnoreCase));
    }
}
