/// <summary>
/// Builds repeated node structures and combines sets of GraphNode. Repeat clones a node into a
/// chain through Append, which nests earlier results as the left side of a CompositePair. Union and
/// UnionInto merge sets, and ContentEquals compares two collections by membership.
/// </summary>
internal static class DataOps {
    public static IGroupNode Repeat(IGroupNode node, int minimum, double maximum) {
        // maximum is a double so that PositiveInfinity can stand for no upper bound. A minimum
        // below 0 or above maximum throws.
        if (minimum < 0 || minimum > maximum) {
            throw new System.ArgumentOutOfRangeException(StringResources.GetString(1104308716), "" + StringResources.GetString(1104308497) + minimum + StringResources.GetString(1104334584) + maximum);
        }

        IGroupNode result = null;
        for (int index = 0; index < minimum; index++) {
            result = Append(result, (IGroupNode)node.Clone());
        }

        // An unbounded maximum adds a single wrapped clone. Otherwise maximum - minimum wrapped
        // clones follow, so minimum 1 and maximum 3 give one plain copy and two wrapped copies.
        // When minimum and maximum are both 0, the result is null.
        if (maximum == double.PositiveInfinity) {
            result = Append(result, new NodeGroup((IGroupNode)node.Clone(), StringResources.GetString(1104308528)));
        }
        else {
            for (int index = minimum; index < maximum; index++) {
                result = Append(result, new NodeGroup((IGroupNode)node.Clone(), StringResources.GetString(1104308536)));
            }
        }

        return result;
    }

    public static IGroupNode Append(IGroupNode first, IGroupNode second) {
        // A null first lets Repeat start from an empty result. Each later call wraps the chain
        // built so far.
        if (first == null) {
            return second;
        }

        return new CompositePair(first, second);
    }

    public static System.Collections.Generic.HashSet<GraphNode> Union(System.Collections.Generic.HashSet<GraphNode> first, System.Collections.Generic.HashSet<GraphNode> second) {
        // The result starts as a copy of first, so neither input set is changed.
        System.Collections.Generic.HashSet<GraphNode> result = new System.Collections.Generic.HashSet<GraphNode>(first);
        UnionInto(result, second);
        return result;
    }

    public static void UnionInto(System.Collections.Generic.HashSet<GraphNode> target, System.Collections.Generic.HashSet<GraphNode> source) {
        foreach (GraphNode node in source) {
            target.Add(node);
        }
    }

    public static bool ContentEquals(System.Collections.Generic.ICollection<GraphNode> first, System.Collections.Generic.ICollection<GraphNode> second) {
        if (first == second) {
            return true;
        }

        // Once the counts match, every element of first must also be found in second.
        if (first.Count != second.Count) {
            return false;
        }

        foreach (GraphNode node in first) {
            if (!second.Contains(node)) {
                return false;
            }
        }

        return true;
    }
}
