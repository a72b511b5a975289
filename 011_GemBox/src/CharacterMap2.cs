/*
 * An enumerable map from int to int, with plain lookups, lookups by variant, and a ushort lookup
 * table view.
 */
using System.Collections.Generic;

internal interface CharacterMap2 : IEnumerable<KeyValuePair<int, int>>
{
    int Count { get; }

    bool TryGetValue(int key, out int value);

    bool TryGetValue(int key, int variant, out int value);

    IDictionary<int, ushort> LookupTable { get; }
}
