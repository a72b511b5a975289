/*
 * Field attribute holding an optional integer: the parameterless constructor leaves it empty,
 * which HasNoValue reports.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class DefaultIntAttribute : Attribute
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int? count;

    public DefaultIntAttribute(int count)
    {
        this.count = count;
    }
    public DefaultIntAttribute()
    {
        count = null;
    }
    /// <summary>
    /// Call only when HasNoValue is false, because reading an empty int? throws
    /// InvalidOperationException.
    /// </summary>
    public int GetValue()
    {
        return count.Value;
    }
    public bool HasNoValue()
    {
        return count == null;
    }
}
