/// <summary>
/// Holds a parsed lookup record: its type code, a header passed to every loader, a count and the
/// subtables loaded for it. It asks those subtables whether rendering should be skipped for a glyph
/// range. Loading dispatches on the type code, and the extension type reuses the same dispatcher to
/// load the subtable it wraps.
/// </summary>
internal sealed class ProgramRecord
{
    private readonly ushort code;
    private readonly LoadOptions2 header;
    private readonly ushort count;
    private readonly FillRendererBase[] entries;

    private ProgramRecord(ushort code, LoadOptions2 header, ushort count, FillRendererBase[] entries)
    {
        this.code = code;
        this.header = header;
        this.count = count;
        this.entries = entries;
    }

    public ushort GetCode() => code;

    public LoadOptions2 GetHeader() => header;

    public ushort GetCount() => count;

    public FillRendererBase[] GetEntries() => entries;

    /// <summary>
    /// Codes 1 to 8 each pick a dedicated loader. Any other code outside 1 to 9, such as 12, yields
    /// a SkipRenderer instead of failing.
    /// </summary>
    private static FillRendererBase LoadEntry(ushort code, LoadOptions2 header, BinaryStreamReader reader, long offset)
    {
        FillRendererBase entry;
        switch (code)
        {
            case 1:
                entry = SinglePositioningLoader.Load(reader, offset, header);
                break;
            case 2:
                entry = SubtableLoader.LoadSubtable(reader, offset, header);
                break;
            case 3:
                entry = ComponentLoader.Load(reader, offset, header);
                break;
            case 4:
                entry = MarkToBaseLoader.Load(reader, offset, header);
                break;
            case 5:
                entry = MarkToLigatureLoader.Load(reader, offset, header);
                break;
            case 6:
                entry = MarkToMarkLoader.Load(reader, offset, header);
                break;
            case 7:
                entry = ContextPositioningLoader.Load(reader, offset, header);
                break;
            case 8:
                entry = ChainedContextPositioningLoader.Load(reader, offset, header);
                break;
            case 9:
                // Passing LoadEntry lets an extension subtable load its wrapped subtable by that
                // subtable's own code.
                entry = ExtensionSubtableLoader.LoadExtension(reader, offset, header, LoadEntry);
                break;
            default:
                entry = new SkipRenderer();
                break;
        }

        return entry;
    }

    public bool AnyEntryMatches(Element7 element, LookupProcessor processor, GlyphRunList glyphRuns, DrawableNode node, int index, int length)
    {
        // Stops at the first subtable that answers true, and an empty entry array gives false.
        foreach (FillRendererBase entry in GetEntries())
        {
            if (entry.ShouldSkipRender(element, processor, glyphRuns, node, index, length))
                return true;
        }

        return false;
    }
}
