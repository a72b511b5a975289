/// <summary>
/// Replaces a rule's code by adding a fixed 16-bit delta when the code is found in a coverage
/// table. Read takes the coverage offset first and then the delta.
/// </summary>
internal sealed class IndexRemapRecord : LookupSubtable
{
    private readonly ushort delta;

    private readonly ItemLoader coverage;

    private IndexRemapRecord(ushort delta, ItemLoader coverage, LookupFlags flags)
        : base(flags)
    {
        this.delta = delta;
        this.coverage = coverage;
    }

    public static IndexRemapRecord Read(ByteReader reader, long offset, LookupFlags flags)
    {
        ushort coverageOffset = reader.ReadUShort();
        ushort deltaValue = reader.ReadUInt16();
        // The coverage offset is relative to the subtable start given in offset.
        ItemLoader coverageTable = ItemLoader.ReadItem(reader, offset + coverageOffset);
        return new IndexRemapRecord(deltaValue, coverageTable, flags);
    }

    public override bool RemapIndex(SheetDataBase data, MatchState state, RuleCollection rules, FourCharTag tag, int index, int count)
    {
        ushort code = rules[index].GetCode();
        // Code 0 is never replaced.
        if (code == 0)
        {
            return false;
        }
        if (coverage.Load(code) > -1)
        {
            // The sum wraps in 16 bits, so code 10 with delta 65535 becomes 9.
            rules.SetCode(index, (ushort)(code + delta));
            return true;
        }
        return false;
    }
}
