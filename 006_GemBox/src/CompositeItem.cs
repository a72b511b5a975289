/*
 * Keeps a tree of table items where a composite's bounds are the union of its children's local
 * bounds, cached until invalidated. Its text is the concatenation of its children's text in
 * enumeration order. InvalidateTree and CommitTree walk the subtree depth-first, handling the node
 * itself before its children. ArrangeRect derives an inner rectangle from a clip rectangle and
 * requested insets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal abstract class CompositeItem : ITableItem
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds? cachedBounds;

    protected abstract IEnumerable<ITableItem> EnumerateChildren();

    public IEnumerable<ITableItem> GetChildren() => EnumerateChildren();

    public Bounds GetBounds()
    {
        // Computed on first request only; later calls reuse the cached value until Invalidate
        // clears it.
        cachedBounds ??= ComputeBounds();
        return cachedBounds.Value;
    }

    public sealed override string ToText()
    {
        var stringBuilder = new StringBuilder();
        foreach (var element in GetChildren())
            stringBuilder.Append(element.ToText());
        return stringBuilder.ToString();
    }

    public void InvalidateTree(bool recursive)
    {
        // Composite children recurse through InvalidateTree so their own subtrees are reached,
        // while leaf children only get InvalidateLayout.
        InvalidateLayout();
        if (recursive)
            foreach (var element in GetChildren())
                if (element is CompositeItem composite)
                    composite.InvalidateTree(recursive);
                else
                    element.InvalidateLayout();
    }

    public void CommitTree(bool recursive)
    {
        // Same traversal as InvalidateTree: the parent commits before any child.
        Commit();
        if (recursive)
            foreach (var element in GetChildren())
                if (element is CompositeItem composite)
                    composite.CommitTree(recursive);
                else
                    element.Commit();
    }

    /// <summary>
    /// Dropping the cache makes the next GetBounds call recompute from the children.
    /// </summary>
    public override void Invalidate() => cachedBounds = null;

    /// <summary>
    /// Uses each child's local bounds, not a child's cached GetBounds, so stale child caches do not
    /// feed in.
    /// </summary>
    public Bounds ComputeBounds() => Bounds.Union(EnumerateChildBounds());

    private IEnumerable<Bounds> EnumerateChildBounds()
    {
        foreach (ITableItem element in GetChildren())
            yield return element.GetLocalBounds();
    }

    protected IEnumerable<TDescendant> GetDescendants<TDescendant>()
        where TDescendant : ITableItem => NodeCollection<ITableItem>.Descendants<TDescendant>(GetChildren());

    /// <summary>
    /// For example, with own left 0, clip left 10 and requested left 4, the left margin is 10 and
    /// the unaligned left inset is min(10, 4) = 4.
    /// </summary>
    protected Bounds ArrangeRect(Bounds clipRect, AnchorLayer size, bool isHorizontalAlign, bool isVerticalAlign)
    {
        // Distances between the clip rectangle and the own bounds.
        var margin =
            new AnchorLayer(
                clipRect.GetLeft() - GetLocalBounds().GetLeft(),
                clipRect.GetTop() - GetLocalBounds().GetTop(),
                GetLocalBounds().GetRight() - clipRect.GetRight(),
                GetLocalBounds().GetBottom() - clipRect.GetBottom());

        // Calculate vertical insets.
        double top = Math.Min(margin.GetTop(), size.GetTop());
        // The bottom inset is capped by the margin and the request, then clamped so it never
        // exceeds the top inset.
        double bottom = Math.Min(margin.GetBottom(), size.GetBottom());
        if (bottom > top)
            bottom = top;

        // Calculate horizontal insets.
        double left, right;
        // With neither alignment flag set, each horizontal side is capped independently by its
        // margin and requested size.
        if (!isHorizontalAlign && !isVerticalAlign)
        {
            left = Math.Min(margin.GetLeft(), size.GetLeft());
            right = Math.Min(margin.GetRight(), size.GetRight());
        }
        else if (!isHorizontalAlign)
        {
            // The right side takes the full margin, and the left side copies it when both margins
            // are nearly equal.
            right = margin.GetRight();
            left = FloatCompare.AreClose(margin.GetLeft(), margin.GetRight()) ? right : Math.Min(margin.GetLeft(), size.GetLeft());
        }
        else if (!isVerticalAlign)
        {
            // The left side takes the rounded margin, and the right side copies it when both
            // margins are nearly equal.
            left = Math.Round(margin.GetLeft());
            right = FloatCompare.AreClose(margin.GetRight(), margin.GetLeft()) ? left : Math.Min(margin.GetRight(), size.GetRight());
        }
        else
        {
            // With both flags set, the insets equal the full margins, ignoring the requested
            // sizes.
            left = margin.GetLeft();
            right = margin.GetRight();
        }

        // Insets are applied inward: added at the top-left corner and subtracted at the
        // bottom-right corner.
        return new Bounds(
            PolygonGeometry2.CreateVector(GetLocalBounds().GetLeft() + left, GetLocalBounds().GetTop() + top),
            PolygonGeometry2.CreateVector(GetLocalBounds().GetRight() - right, GetLocalBounds().GetBottom() - bottom));
    }
}
