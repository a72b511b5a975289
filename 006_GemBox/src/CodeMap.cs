/*
 * Maps int codes to int values, enumerable as key-value pairs, with lookups by key or by key and
 * variant and a separate glyph index map.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Map of codes.
/// </summary>
internal interface CodeMap : IEnumerable<KeyValuePair<int, int>>, IEnumerable
{
    int Count { get; }

    bool TryGetValue(int key, out int value);

    bool TryGetValue(int key, int variant, out int value);

    IDictionary<int, ushort> GlyphIndexMap { get; }
}
