/// <summary>
/// Appends catalog items to an ItemCollection2 and returns the same collection, so calls can be
/// chained. Both overloads enumerate the catalog from FontCatalog.GetCatalog() through its
/// ItemSource2 view and hand each chosen item to the collection's ItemWriter view. They then pass a
/// second catalog value to vhf. The filtered overload runs the predicate on every item but adds
/// only the items it accepts, and calls vhf only when at least one matched; with no match the
/// collection is returned unchanged.
/// </summary>
internal static class ItemCopyExtensions
{
    public static ItemCollection2 CopyItems(this ItemCollection2 items)
    {
        using (System.Collections.Generic.IEnumerator<SheetDataBase> enumerator = ((ItemSource2)FontCatalog.GetCatalog()).__nbcd1a2cdefca72e0c2b2579c())
        {
            while (enumerator.MoveNext())
            {
                SheetDataBase item = enumerator.Current;
                ((ItemWriter)items).__n0db442bcac6501e5c696e5d5(item);
            }
        }
        items.vhf(FontCatalog.GetCatalog().__ne3e9b5c846a35c3786629e06());
        return items;
    }
    public static ItemCollection2 CopyItems(this ItemCollection2 items, System.Predicate<SheetDataBase> predicate)
    {
        bool anyMatched = false;
        using (System.Collections.Generic.IEnumerator<SheetDataBase> enumerator = ((ItemSource2)FontCatalog.GetCatalog()).__nbcd1a2cdefca72e0c2b2579c())
        {
            while (enumerator.MoveNext())
            {
                SheetDataBase item = enumerator.Current;
                bool matched = predicate(item);
                anyMatched |= matched;
                if (matched)
                {
                    ((ItemWriter)items).__n0db442bcac6501e5c696e5d5(item);
                }
            }
        }
        if (anyMatched)
        {
            items.vhf(FontCatalog.GetCatalog().__ne3e9b5c846a35c3786629e06());
        }
        return items;
    }
}
