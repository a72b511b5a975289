/// <summary>
/// Applies substitution lookups to a glyph run by matching rule sets. Create parses a character map
/// and a parallel Font2 array at the given offset. On apply, the glyph at index is looked up in the
/// map, and the number found picks the Font2 whose ClassSet entries are tried in order, with the
/// first match deciding the result.
/// </summary>
internal sealed class GlyphSubstitutor : ProcessorBase {
    private readonly CharacterMapBase characterMap;

    private readonly Font2[] fonts;

    private GlyphSubstitutor(CharacterMapBase map, Font2[] fontList, ParseContext2 parseContext)
        : base(parseContext) {
        characterMap = map;
        fonts = fontList;
    }

    public static GlyphSubstitutor Create(ByteReader reader, long offset, ParseContext2 parseContext)
    {
        Font2[] array = CMapParser.nwc(reader, offset, out var map);
        return new GlyphSubstitutor(map, array, parseContext);
    }

    public override bool __n3add947860237bff1d49fd24(ShapingContext shaping, ByteSource source, GlyphRun3 glyphs, FourCharCode feature, int index, int length)
    {
        ushort glyph = glyphs[index].acyg();
        if (glyph == 0) {
            return false;
        }
        int num = characterMap.__n57a21857d151de08f85a09ce(glyph);
        if (num <= -1) {
            return false;
        }
        Font2 font = fonts[num];
        MarkContext markContext = new MarkContext(shaping, glyphs, index, GetOwner());
        foreach (ClassSet classSet in font.aodw()) {
            int num2 = length - 1;
            // A set is tried only if its coverage fits in the length - 1 positions after the first
            // glyph, so with length 3 the coverage may hold at most 2 entries.
            if (classSet.GetCoverage().Length <= num2 && GlyphHelpers.MatchCodes(markContext, 1, classSet.GetCoverage())) {
                return GlyphHelpers.ApplyLookups(shaping, source, feature, GetOwner(), classSet.GetSubtables(), glyphs, index, length);
            }
        }
        return false;
    }
}
