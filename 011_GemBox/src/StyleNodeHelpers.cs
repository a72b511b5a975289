/*
 * Helpers over PropertySet2 nodes and their style providers. They test whether to skip or mark a
 * node, copy a style property into both a node value and the style attribute, and walk parent
 * links while the nodes are known HTML elements.
 */
using System.Collections.Generic;

internal static class StyleNodeHelpers
{
    public static bool ShouldSkip(PropertySet2 node)
    {
        return node[StringTable.GetString(-1060880457)] != StringTable.GetString(-1060862025)
            || node[StringTable.GetString(-1060880512)] == StringTable.GetString(-1060655290)
            || node.GetProvider().HasStyleProperty(StringTable.GetString(-1060872153));
    }

    public static bool IsMarked(PropertySet2 node)
    {
        // AppendDeclaration runs first so that a value copied from the source style property is in
        // place before the comparison reads it.
        AppendDeclaration(StringTable.GetString(-1060856719), StringTable.GetString(-1060884380), node);
        return node[StringTable.GetString(-1060884380)] == StringTable.GetString(-1060871599);
    }

    public static void AppendDeclaration(string sourceName, string targetName, PropertySet2 node)
    {
        if (node.GetProvider().HasStyleProperty(sourceName))
        {
            string style = node.GetProvider().GetStyle();
            // A terminator separates the new declaration from existing text; a null or empty style
            // gets none in front.
            if (!string.IsNullOrEmpty(style) && style[style.Length - 1] != ';')
            {
                style += StringTable.GetString(-1060878825);
            }
            string value = node.GetProvider().GetStyleProperty(sourceName);
            style = style + targetName + StringTable.GetString(-1060707658) + value + StringTable.GetString(-1060878825);
            // The value ends up both on the node and, inside the rebuilt declaration text, in the
            // provider's style attribute.
            node.SetValue(targetName, value, ConfigContext.None);
            node.GetProvider().SetAttribute(StringTable.GetString(-1060866757), style);
        }
    }

    public static PropertySet2 FindFirstMatch(PropertySet2 node)
    {
        // Climbs parent links until an element node is found; reaching null returns null.
        while (!IsElementNode(node))
        {
            if (node == null)
            {
                return node;
            }
            node = node.GetParent();
        }
        return node;
    }

    public static List<PropertySet2> CollectMatches(PropertySet2 node)
    {
        List<PropertySet2> matches = new List<PropertySet2>();
        // Stops at the first ancestor that is not an element, so the list holds only the unbroken
        // run starting at node, nearest first. It is empty when node itself is not an element.
        while (IsElementNode(node))
        {
            matches.Add(node);
            node = node.GetParent();
        }
        return matches;
    }

    public static bool IsElementNode(PropertySet2 node)
    {
        return node != null && HtmlCodec.IsKnownHtmlElement(node.GetProvider().GetName());
    }
}
