/*
 * Wraps a list of DrawOptions as a path sequence and caches the box that encloses every item's
 * GetBrush rectangle. WithTransform transforms each item and wraps the results in a new
 * collection, whose box is recomputed. Enumeration passes straight through to the wrapped list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

sealed class LayoutCollection
    : IPathSequence
    , IEnumerable<DrawOptions>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly IList<DrawOptions> items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly BoundsF bounds;

    /// <summary>
    /// Keeps the given list itself and computes bounds only once, so the list must not change
    /// afterwards for GetContent to stay accurate. An empty list gives a zero box. Example: items
    /// spanning (0,0)-(10,10) and (5,-2)-(20,8) give x 0, y -2, width 20 and height 12.
    /// </summary>
    public LayoutCollection(IList<DrawOptions> items)
    {
        this.items = items ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898439613));

        if (this.items.Count == 0)
        {
            bounds = new BoundsF(0, 0, 0, 0);
            return;
        }

        var x = float.MaxValue;
        var y = float.MaxValue;
        var right = float.MinValue;
        var bottom = float.MinValue;

        foreach (var item in this.items)
        {
            var value = item.GetBrush();

            x = System.Math.Min(value.GetLeft(), x);
            y = System.Math.Min(value.GetTop(), y);
            right = System.Math.Max(value.GetRight(), right);
            bottom = System.Math.Max(value.GetBottom(), bottom);
        }

        bounds = new BoundsF(x, y, right - x, bottom - y);
    }

    [SpecialName]
    public BoundsF GetContent()
    {
        return bounds;
    }

    public IEnumerator<DrawOptions> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public IPathSequence WithTransform(Matrix3x2 matrix)
    {
        var tmpItem = new DrawOptions[items.Count];
        for (var i = 0; i < items.Count && i < tmpItem.Length; i++)
        {
            tmpItem[i] = items[i].WithTransform(matrix);
        }

        return new LayoutCollection(tmpItem);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
