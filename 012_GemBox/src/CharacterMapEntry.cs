/*
 * Declares a map from code points to glyph indexes that can also be enumerated as pairs; a second
 * lookup overload also takes a variation selector.
 */
using System.Collections;
using System.Collections.Generic;

internal interface CharacterMapEntry : IEnumerable<KeyValuePair<int, int>>, IEnumerable
{
    int Count { get; }

    bool TryGetValue(int codePoint, out int glyphIndex);
    bool TryGetValue(int codePoint, int variationSelector, out int glyphIndex);

    IDictionary<int, ushort> Mappings { get; }
}
