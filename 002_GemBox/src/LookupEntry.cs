/// <summary>
/// Holds one lookup: its type, its parse context, its flags and the subtables that apply it to a
/// range of a GlyphLayout. CreateSubtable maps types 1 to 9 to their readers at the given offset,
/// and any other type gives an EmptySubtable instead of failing. Type 9 passes CreateSubtable
/// itself to BoxFactory.ReadBox, so a wrapped subtable is read with the same mapping. TryApplyToAll
/// tries the subtables in array order with identical arguments and stops at the first TryApply that
/// returns true, so later subtables never see that range. It returns false when none succeed or
/// when the array is empty.
/// </summary>
internal sealed class LookupEntry
{
    readonly ushort lookupType;
    readonly ParseContext2 context;
    readonly ushort flags;
    readonly LookupSubtable[] subtables;

    private LookupEntry(ushort lookupType, ParseContext2 context, ushort flags, LookupSubtable[] subtables)
    {
        this.lookupType = lookupType;
        this.context = context;
        this.flags = flags;
        this.subtables = subtables;
    }

    public ushort GetLookupType() => lookupType;

    public ParseContext2 GetContext() => context;

    public ushort GetFlags() => flags;

    public LookupSubtable[] GetSubtables() => subtables;

    static LookupSubtable CreateSubtable(ushort type, ParseContext2 context, ByteReader reader, long offset)
    {
        LookupSubtable subtable;

        switch (type)
        {
            case 1:
                subtable = RecordReader2.ReadRecordAt(reader, offset, context);
                break;

            case 2:
                subtable = LookupReader2.ReadLookup(reader, offset, context);
                break;

            case 3:
                subtable = cst.agqe(reader, offset, context);
                break;

            case 4:
                subtable = LookupReader.Read(reader, offset, context);
                break;

            case 5:
                subtable = bcq.wva(reader, offset, context);
                break;

            case 6:
                subtable = ChunkReader.ReadSubtable(reader, offset, context);
                break;

            case 7:
                subtable = ChainContextReader.ReadChainContext(reader, offset, context);
                break;

            case 8:
                subtable = chm.adrd(reader, offset, context);
                break;

            case 9:
                subtable = BoxFactory.ReadBox(reader, offset, context, CreateSubtable);
                break;

            default:
                subtable = new EmptySubtable();
                break;
        }

        return subtable;
    }

    public bool TryApplyToAll(ShapingContext shapingContext, GlyphLayout layout, AnnotationCollection annotations, FourCharCode feature, int start, int end)
    {
        foreach (var subtable in GetSubtables())
        {
            if (subtable.TryApply(shapingContext, layout, annotations, feature, start, end))
                return true;
        }

        return false;
    }
}
