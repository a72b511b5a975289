/*
 * Matches a chain of selectors against a config node: the rightmost selector is tested on the node
 * itself, then an axis is searched outward for a node that satisfies the selector to its left.
 * Each instance pairs two selectors with a separator symbol and an axis delegate, and the four
 * factories differ only in the symbol and axis they supply. A nested combinator in the second slot
 * is matched first, and the node it settles on becomes this level's starting point.
 */
using System.Collections.Generic;

internal sealed class Combinator : PatternSequence
{
    private readonly string symbol;
    /// <summary>
    /// Yields, in order, the candidates that the first selector is tried against.
    /// </summary>
    private readonly AxisSource axis;

    private Combinator(Selector first, Selector second, string symbol, AxisSource axis) : base(first, second)
    {
        this.symbol = symbol;
        this.axis = axis;
    }

    /// <summary>
    /// Updates node in place so a caller sees where the chain landed. For Descendant(X,
    /// Descendant(Y, Z)) on node n, Z must match n, the nearest ancestor matching Y replaces n, and
    /// then some ancestor of that node must match X. Only the first matching candidate is kept;
    /// later ones are not tried.
    /// </summary>
    private bool MatchChain(ref ConfigNode node)
    {
        Combinator inner = SecondSource() as Combinator;
        Selector unused;
        if (inner != null)
        {
            if (!inner.MatchChain(ref node))
            {
                return false;
            }
        }
        else if (!SecondSource().TryMatch(node, out unused))
        {
            return false;
        }

        foreach (ConfigNode candidate in axis(node))
        {
            if (FirstSource().TryMatch(candidate, out unused))
            {
                node = candidate;
                return true;
            }
        }
        return false;
    }

    public sealed override bool TryMatch(ConfigNode node, out Selector match)
    {
        // The reported match is this whole combinator, not one of its parts.
        match = MatchChain(ref node) ? this : null;
        return match != null;
    }

    public override string ToString()
    {
        return FirstSource().ToString() + symbol + SecondSource().ToString();
    }

    /// <summary>
    /// Yields parents from nearest upward, stopping once a parent is not a ConfigNode.
    /// </summary>
    private static IEnumerable<ConfigNode> Ancestors(ConfigNode node)
    {
        ConfigNode current = node;
        while ((current = current.GetParent() as ConfigNode) != null)
        {
            yield return current;
        }
    }

    public static Combinator Descendant(Selector first, Selector second)
    {
        return new Combinator(first, second, ResourceStrings.GetString(-1865220374), Ancestors);
    }

    private static IEnumerable<ConfigNode> Parent(ConfigNode node)
    {
        ConfigNode parent = node.GetParent() as ConfigNode;
        if (parent != null)
        {
            yield return parent;
        }
    }

    public static Combinator AdjacentSibling(Selector first, Selector second)
    {
        return new Combinator(first, second, ResourceStrings.GetString(-1865043507), Parent);
    }

    /// <summary>
    /// Scans backward from the node's index and yields at most one element, the nearest preceding
    /// one, skipping non-element children.
    /// </summary>
    private static IEnumerable<ConfigNode> PreviousElement(ConfigNode node)
    {
        ConfigNode parent = node.GetParent() as ConfigNode;
        if (parent == null)
        {
            yield break;
        }

        for (int i = parent.GetChildren().IndexOf((DomNode)node) - 1; i >= 0; i--)
        {
            DomNode child = parent.GetChildren()[i];
            if (child.GetNodeType() == NodeKind.Element)
            {
                yield return (ConfigNode)child;
                yield break;
            }
        }
    }

    public static Combinator PrecedingSibling(Selector first, Selector second)
    {
        return new Combinator(first, second, ResourceStrings.GetString(-1865240245), PreviousElement);
    }

    /// <summary>
    /// Scans backward like PreviousElement but yields every preceding element, nearest first; the
    /// node itself is never yielded.
    /// </summary>
    private static IEnumerable<ConfigNode> PrecedingElements(ConfigNode node)
    {
        ConfigNode parent = node.GetParent() as ConfigNode;
        if (parent == null)
        {
            yield break;
        }

        for (int i = parent.GetChildren().IndexOf((DomNode)node) - 1; i >= 0; i--)
        {
            DomNode child = parent.GetChildren()[i];
            if (child.GetNodeType() == NodeKind.Element)
            {
                yield return (ConfigNode)child;
            }
        }
    }

    public static Combinator SelfOrPrecedingSibling(Selector first, Selector second)
    {
        return new Combinator(first, second, ResourceStrings.GetString(-1865043917), PrecedingElements);
    }

    private delegate IEnumerable<ConfigNode> AxisSource(ConfigNode node);
}
