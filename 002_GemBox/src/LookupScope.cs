/*
 * Chains ByteSegment-keyed dictionaries into nested scopes. A lookup tries this scope's own
 * entries first and then walks up through the parent that the abstract method returns, so an inner
 * entry shadows an outer entry with the same key.
 */
using System.Collections.Generic;
using System.Diagnostics;

#nullable disable
internal abstract class LookupScope<T0> : GlyphRangeTable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly IDictionary<ByteSegment, T0> _Entries;

    protected abstract LookupScope<T0> __ndba29c0dad8565be4428c281();

    protected LookupScope(ByteBounds[] ranges, IDictionary<ByteSegment, T0> entries)
        : base(ranges)
    {
        this._Entries = entries;
    }

    public LookupScope<T0> GetParent()
    {
        return this.__ndba29c0dad8565be4428c281();
    }

    /// <summary>
    /// Sealed, so every derived scope returns its parent here rather than supplying its own copy.
    /// </summary>
    protected sealed override GlyphRangeTable CloneCore()
    {
        return this.__ndba29c0dad8565be4428c281();
    }

    /// <summary>
    /// Counts only this scope's own entries, not those reachable through parents.
    /// </summary>
    internal int GetCount()
    {
        return this._Entries.Count;
    }

    public bool TryGet(in ByteSegment key, out T0 value)
    {
        if (this._Entries.TryGetValue(key, out value))
        {
            return true;
        }

        LookupScope<T0> parent = this.__ndba29c0dad8565be4428c281();
        if (parent != null)
        {
            return parent.TryGet(in key, out value);
        }

        // Reached only when this scope lacks the key and has no parent; a parent's miss is
        // returned directly from the recursive call above.
        value = default(T0);
        return false;
    }
}
#nullable restore
