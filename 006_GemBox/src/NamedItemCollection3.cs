/*
 * Keyed collection of StreamSource items looked up by their primary name, with names compared
 * ordinally and case-insensitively. CreateItem has the provider build an entry, adds it and
 * returns it.
 */
using System.Diagnostics;
using System;

internal sealed class NamedItemCollection3 : KeyedCollection2<string, StreamSource>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CachedEntryProvider provider;

    internal NamedItemCollection3(CachedEntryProvider provider)
        : base(StringComparer.OrdinalIgnoreCase)
    {
        this.provider = provider;
    }

    private CachedEntryProvider GetProvider() => provider;

    public StreamSource CreateItem(string name, string value)
    {
        StreamSource result;
        // Names that differ only in case produce the same key.
        AddItem(result = GetProvider().CreateEntry(name, value));
        return result;
    }

    protected override string GetKeyForItem(StreamSource item)
    {
        return item.GetPrimaryName();
    }
}
