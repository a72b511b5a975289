/*
 * Matches an entry by its ushort key: lookup turns the key into an index into colors, and a hit
 * applies that palette color to the entry through RuleMatcher2.zfz and reports true.
 */
using System.Numerics;
using System.IO.Compression;

internal sealed class PaletteMapper : ColorMapper
{
    private readonly Record lookup;
    private readonly PaletteColor[] colors;

    private PaletteMapper(PaletteColor[] colors, Record lookup, ColorMapperOptions options) : base(options)
    {
        this.colors = colors;
        this.lookup = lookup;
    }

    public override bool __n830eb1e0763a4e77b8944263(ElementProcessor processor, Frame2 frame, EntryListBase entries, MatchScope scope, int index, int count)
    {
        ushort key = entries[index].ruf();
        // Key zero never reaches the lookup and always reports no match.
        if (key == 0)
        {
            return false;
        }

        int colorIndex = lookup.GetIndex(key);
        if (colorIndex > -1)
        {
            var color = colors[colorIndex];
            RuleMatcher2.zfz(entries, index, color);
            return true;
        }
        return false;
    }
}
