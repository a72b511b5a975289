/*
 * Owns a single list of key entries, which callers read and modify directly.
 */
using System.Collections.Generic;

internal sealed class ItemHolder
{
    private readonly IList<KeyEntry> items = new List<KeyEntry>();

    public ItemHolder()
    {
    }

    public IList<KeyEntry> GetItems()
    {
        return items;
    }
}
