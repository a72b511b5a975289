/*
 * Combines several Selector instances into one. Combine adds up their results, TryFindMatch asks
 * each child in list order and stops at the first match, and ToString joins their texts with a
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class CompositeNode : Selector
{
    private readonly IList<Selector> children;

    /// <summary>
    /// The array is copied into a new List, so later changes to the caller's array are not seen.
    /// The IList overload instead keeps the caller's list itself.
    /// </summary>
    public CompositeNode(params Selector[] filters) : this((IList<Selector>)new List<Selector>(filters)) { }

    public CompositeNode(IList<Selector> filters)
    {
        if (filters == null || filters.Count == 0)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865043922));
        }

        this.children = filters;
    }

    public IList<Selector> GetChildren()
    {
        return children;
    }

    public PackedVersion Combine()
    {
        // Starts from PackedVersion.afai and applies the + operator once per child, in list order.
        var result = PackedVersion.afai;

        foreach (var filter in GetChildren())
        {
            result += filter.Combine();
        }

        return result;
    }

    public bool TryFindMatch(ConfigNode function, out Selector leftOverFilter)
    {
        ArgumentValidator.NotNull(function, ResourceStrings.GetString(-1864988882));

        foreach (var filter in GetChildren())
        {
            if (filter.TryFindMatch(function, out leftOverFilter))
            {
                return true;
            }
        }

        leftOverFilter = null;
        return false;
    }

    public override string ToString()
    {
        var sb = new StringBuilder();

        foreach (var filter in GetChildren())
        {
            // A separator is added only after text has already been written, so if the first
            // child's text is empty, no separator precedes the second.
            if (sb.Length > 0)
                sb.Append(ResourceStrings.GetString(-1865244128));

            sb.Append(filter.ToString());
        }

        return sb.ToString();
    }
}
