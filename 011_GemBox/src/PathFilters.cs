/// <summary>
/// Turns a pseudo-class name into a node matcher for markup trees. Fixed names map to predicates on
/// a node or its element siblings. Prefixed names carry an argument that is compared with the
/// node's style value, parsed as a nested selector, or parsed into a step and offset for
/// position-based matching. Sibling scans go through the parent's element children, forwards or
/// from the end, and names that match nothing become literal text.
/// </summary>
internal static class PathFilters {
    /// <summary>
    /// Lazily walks the children from last to first and yields only element nodes, so the last-of
    /// checks stop at the first element found from the end.
    /// </summary>
    private static global::System.Collections.Generic.IEnumerable<MarkupNode> EnumerateElementsReversed(OwnedItemCollection items) {
        for (int i = items.Count - 1; i >= 0; i--) {
            if (items[i].GetNodeKind() == NodeKind2.Element)
                yield return (MarkupNode)items[i];
        }
    }

    private static bool TryParseNth(string text, out int step, out int offset) {
        var match = global::System.Text.RegularExpressions.Regex.Match(text, StringTable.Get(-1060921009));
        // Text the pattern does not match may still be one of two keywords, compared
        // case-insensitively, giving step 2 with offset 1 or offset 0.
        if (!match.Success) {
            string lower = text.ToLowerInvariant();
            if (lower == StringTable.Get(-1060886075)) {
                step = 2;
                offset = 1;
                return true;
            }
            if (lower == StringTable.Get(-1060886049)) {
                step = 2;
                offset = 0;
                return true;
            }
            step = 0;
            offset = 0;
            return false;
        }

        string stepText = match.Groups[StringTable.Get(-1060920649)].Value;
        string offsetText = match.Groups[StringTable.Get(-1060920694)].Value;
        // The step group's final character is dropped before parsing, so a group '-4k' yields -4.
        // An empty group gives 0, and the offset is handled the same way, both parsed with the
        // invariant culture.
        step = stepText.Length > 0 ? int.Parse(stepText.Substring(0, stepText.Length - 1), global::System.Globalization.CultureInfo.InvariantCulture) : 0;
        offset = offsetText.Length > 0 ? int.Parse(offsetText, global::System.Globalization.CultureInfo.InvariantCulture) : 0;
        return true;
    }

    public static IRuleMatcher Create(string name, IRuleMatcher matcher) {
        // A null matcher means every element sibling counts when positions are computed for the
        // first positional form.
        if (matcher == null)
            matcher = NodeSelector.AllNodes;

        // Each fixed name becomes a NodeSelector in the pseudo-class category, whose text is the
        // fixed prefix followed by the name.
        IRuleMatcher Select(global::System.Predicate<MarkupNode> predicate) =>
            new NodeSelector(MatchCategory.PseudoClass, StringTable.Get(-1060707658) + name, predicate);

        // Fixed names are checked in order by exact, case-sensitive comparison, and the first
        // match wins.
        if (name != null) {
            if (name == StringTable.Get(-1060885960))
                return Select(node => node.IsHidden());
            if (name == StringTable.Get(-1060885804))
                return Select(IsNotMarked);
            if (name == StringTable.Get(-1060885999))
                return Select(IsMarked);
            if (name == StringTable.Get(-1060885946))
                return Select(node => !node.IsLocked());
            if (name == StringTable.Get(-1060885920))
                return Select(node => node.IsLocked());
            if (name == StringTable.Get(-1060885846))
                return Select(IsLastChild);
            if (name == StringTable.Get(-1060886183))
                return Select(IsOnlyChild);
            if (name == StringTable.Get(-1060885829))
                return Select(HasNoAttribute);
            if (name == StringTable.Get(-1060886256))
                return Select(IsLastOfSameName);
            if (name == StringTable.Get(-1060886173))
                return Select(IsOnlyNamedChild);
            if (name == StringTable.Get(-1060885866))
                return Select(HasOnlyElementChildren);
            if (name == StringTable.Get(-1060885884))
                return Select(IsFirstChild);
            if (name == StringTable.Get(-1060886216))
                return Select(IsFirstOfSameName);
            if (name == StringTable.Get(-1060668944))
                return Select(HasAttribute);
            if (name == StringTable.Get(-1060886062))
                return Select(IsRoot);
        }

        if (name.StartsWith(StringTable.Get(-1060856629), global::System.StringComparison.Ordinal)) {
            // Strips the 5-character prefix and the last character, then matches nodes whose style
            // value equals the rest, ignoring case.
            string value = name.Substring(5, name.Length - 5 - 1);
            return Select(node => string.Equals(node.GetStyleValue(), value, global::System.StringComparison.OrdinalIgnoreCase));
        }

        // The text between the 4-character prefix and the last character is read as a full
        // selector by a new StyleSheetParser.
        if (name.StartsWith(StringTable.Get(-1060886035), global::System.StringComparison.Ordinal))
            return new ParsedSelectorFilter(new StyleSheetParser(new CharCursor(name.Substring(4, name.Length - 4 - 1))).ReadSelector());

        int step, offset;
        if (name.StartsWith(StringTable.Get(-1060874251), global::System.StringComparison.Ordinal)) {
            // Strips the 10-character prefix and the final character. The position is the 1-based
            // index among the siblings the matcher accepts.
            if (TryParseNth(name.Substring(10, name.Length - 10 - 1), out step, out offset))
                return new RuleFilter(StringTable.Get(-1060707658) + name, step, offset, node => GetMatchPosition(node, matcher));
        }
        else if (name.StartsWith(StringTable.Get(-1060874439), global::System.StringComparison.Ordinal)) {
            // Same form with a 12-character prefix, but positions count only siblings with the
            // same name.
            if (TryParseNth(name.Substring(12, name.Length - 12 - 1), out step, out offset))
                return new RuleFilter(StringTable.Get(-1060707658) + name, step, offset, GetSameNamePosition);
        }

        // Unknown names, and positional arguments that fail to parse, yield literal text instead
        // of a filter.
        return new LiteralText(StringTable.Get(-1060707658) + name);
    }

    /// <summary>
    /// Counts the element siblings accepted by matcher up to and including node: with siblings A,
    /// B, C all accepted, C gives 3. Returns -1 when there is no MarkupNode parent or node itself
    /// is not accepted.
    /// </summary>
    private static int GetMatchPosition(MarkupNode node, IRuleMatcher matcher) {
        var parent = node.GetParent() as MarkupNode;
        if (parent == null)
            return -1;

        int count = 0;
        foreach (MarkupNode child in parent.GetChildren().GetElements()) {
            if (matcher.TryMatch(child, out _)) {
                count++;
                if (ReferenceEquals(child, node))
                    return count;
            }
        }
        return -1;
    }

    private static bool IsNotMarked(MarkupNode node) => !node.IsDisabled();

    private static bool IsMarked(MarkupNode node) => node.IsDisabled();

    /// <summary>
    /// Returns false as soon as any child is an element, text or CDATA node, so the result is true
    /// only for nodes with no children or with children of other kinds only.
    /// </summary>
    private static bool HasOnlyElementChildren(MarkupNode node) {
        foreach (INode2 child in node.GetChildren()) {
            NodeKind2 kind = child.GetNodeKind();
            if (kind == NodeKind2.Element || kind == NodeKind2.Text || kind == NodeKind2.CData)
                return false;
        }
        return true;
    }

    private static bool IsFirstChild(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent != null) {
            // The loop returns on the first element child, so only that one is compared with node.
            foreach (MarkupNode child in parent.GetChildren().GetElements())
                return ReferenceEquals(child, node);
        }
        return false;
    }

    private static bool IsFirstOfSameName(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent != null) {
            // The first sibling with the same name decides: the result is true only if that
            // sibling is node itself.
            foreach (MarkupNode child in parent.GetChildren().GetElements()) {
                if (child.GetName() == node.GetName())
                    return ReferenceEquals(child, node);
            }
        }
        // With no MarkupNode parent this returns true, while IsFirstChild and IsLastOfSameName
        // return false in the same case.
        return true;
    }

    private static bool IsLastChild(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent != null) {
            foreach (MarkupNode child in EnumerateElementsReversed(parent.GetChildren()))
                return ReferenceEquals(child, node);
        }
        return false;
    }

    private static bool IsLastOfSameName(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent != null) {
            foreach (MarkupNode child in EnumerateElementsReversed(parent.GetChildren())) {
                if (child.GetName() == node.GetName())
                    return ReferenceEquals(child, node);
            }
        }
        return false;
    }

    private static bool IsOnlyChild(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent == null)
            return false;

        // Any element sibling other than node makes the result false; non-element children are
        // ignored.
        foreach (MarkupNode child in parent.GetChildren().GetElements()) {
            if (!ReferenceEquals(child, node))
                return false;
        }
        return true;
    }

    private static bool IsOnlyNamedChild(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent == null)
            return false;

        foreach (MarkupNode child in parent.GetChildren().GetElements()) {
            // Only a different sibling that shares node's name makes the result false.
            if (!ReferenceEquals(child, node) && child.GetName() == node.GetName())
                return false;
        }
        return true;
    }

    private static bool HasNoAttribute(MarkupNode node) => !node.IsVisible();

    private static bool HasAttribute(MarkupNode node) => node.IsVisible();

    /// <summary>
    /// A null parent also counts as root, since the type test fails on null.
    /// </summary>
    private static bool IsRoot(MarkupNode node) => !(node.GetParent() is MarkupNode);

    /// <summary>
    /// Like GetMatchPosition, but counts only siblings with node's name: among siblings p, q, p,
    /// node as the second p gives 2.
    /// </summary>
    private static int GetSameNamePosition(MarkupNode node) {
        var parent = node.GetParent() as MarkupNode;
        if (parent == null)
            return -1;

        int count = 0;
        foreach (MarkupNode child in parent.GetChildren().GetElements()) {
            if (node.GetName() == child.GetName()) {
                count++;
                if (ReferenceEquals(child, node))
                    return count;
            }
        }
        return -1;
    }
}
