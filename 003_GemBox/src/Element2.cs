/*
 * Node contract that enumerates, indexes, counts, clears and clones its items, and collects the
 * distinct ones into a HashSet.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal interface Element2 : IEnumerable<Element2>
{
    HashSet<Element2> GetUniqueItems();

    bool HasItems();

    int GetCount();

    Element2 this[int index] { get; set; }

    void ClearItems();

    Element2 CloneNode();
}
