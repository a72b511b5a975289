/*
 * Resolves error text for a diagnostic: a negative source index yields a resource string,
 * otherwise the location is filled from the collector's position by matching it against field
 * offsets of ancestor documents.
 */
using System;

internal sealed partial class ErrorTextResolver : ErrorFormatterBase
{
    public ErrorTextResolver() : base() { }

    protected override string ResolveErrorText(bool isFormatted, ErrorSource source, DiagnosticContext context, ref ErrorCollector collector, ref string errorType, ref string location, ref int index)
    {
        index = source.Index;
        if (index < 0)
            return ResourceStrings.GetString(119372966);

        // Location stays unchanged when there is no collector or no current entry.
        if (collector?.GetCurrent() != null)
            location = DescribeLocation(this, collector.GetPosition(), GetFormat());

        return null;
    }

    internal static string DescribeLocation(SyntaxNodeBase node, int index, string format)
    {
        if (index == -1)
            return null;

        // Ascending i finds the ancestor document whose owner offset is largest but not above
        // index; e.g. index 5 with offsets 1 and 3 matches offset 3 at i=2.
        for (var i = 0; i <= index; i++)
        {
            foreach (var document in GetAncestorDocuments(node))
            {
                if (document.GetField() != null && index - document.GetOwner().GetOffset() == i)
                    return MessageFormatter.Format(document.GetField().GetValues()[document.GetField().GetSelectedIndex()], document.GetField().GetKind(), format);
            }
        }

        return null;
    }

    /// <summary>
    /// Climbs owners until a parent is its NodeList owner's children list; otherwise index is -1
    /// and the result null.
    /// </summary>
    static ChildNodeList FindContainingList(SyntaxNodeBase node, out int index)
    {
        for (var parent = node.GetParent(); parent != null; parent = node.GetParent())
        {
            var list = parent.GetOwner() as NodeList;
            if (list != null && ReferenceEquals(parent, list.GetChildren()))
            {
                index = list.GetChildren().IndexOf((NodeReference)(object)node);
                return list.GetChildren();
            }

            node = parent.GetOwner();
        }

        index = -1;
        return null;
    }
}
