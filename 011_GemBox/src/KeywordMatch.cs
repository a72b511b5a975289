/*
 * Holds a page index, page size and tag list behind get/set methods, with value equality over all
 * three so instances can be compared or used as hash keys. Equals and GetHashCode read the same
 * fields, so equal instances hash alike.
 */
#nullable enable

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

internal sealed class KeywordMatch : IEquatable<KeywordMatch>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _pageIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _pageSize;

    /// <summary>
    /// Starts as an empty array so equality and hashing work before SetTags is called; being
    /// fixed-size, adding to it through GetTags throws NotSupportedException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<string> _tags = Array.Empty<string>();

    public KeywordMatch()
    {
    }

    public int GetPageIndex()
    {
        return _pageIndex;
    }

    public void SetPageIndex(int value)
    {
        _pageIndex = value;
    }

    public int GetPageSize()
    {
        return _pageSize;
    }

    public void SetPageSize(int value)
    {
        _pageSize = value;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made through it alter equality and the hash code.
    /// </summary>
    public IList<string> GetTags()
    {
        return _tags;
    }

    public void SetTags(IList<string> value)
    {
        _tags = value;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as KeywordMatch);
    }

    /// <summary>
    /// Tags compare element by element in order, so ["a","b"] and ["b","a"] are unequal.
    /// </summary>
    public bool Equals(KeywordMatch? other)
    {
        return other is not null &&
               GetPageIndex() == other.GetPageIndex() &&
               GetPageSize() == other.GetPageSize() &&
               GetTags().SequenceEqual(other.GetTags());
    }

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(GetPageIndex());
        hash.Add(GetPageSize());
        var tags = GetTags();
        // A null list adds nothing beyond the two numbers.
        if (tags != null)
        {
            foreach (var tag in tags)
            {
                hash.Add(tag);
            }
        }
        return hash.ToHashCode();
    }
}
