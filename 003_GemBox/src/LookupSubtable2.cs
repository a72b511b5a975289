/// <summary>
/// Replaces a code by table lookup. Read takes a coverage offset, a count and that many substitute
/// codes, then loads the coverage from offset plus the coverage offset. TrySubstitute leaves code 0
/// alone. For any other code whose coverage index is zero or more, it writes substitutes[index]
/// back into the rules and returns true.
/// </summary>
internal sealed class LookupSubtable2 : LookupSubtable
{
    private readonly ItemLoader coverage;
    private readonly ushort[] substitutes;

    private LookupSubtable2(ushort[] substitutes, ItemLoader coverage, LookupFlags flags)
        : base(flags)
    {
        this.substitutes = substitutes;
        this.coverage = coverage;
    }

    public static LookupSubtable2 Read(ByteReader reader, long offset, LookupFlags flags)
    {
        ushort coverageOffset = reader.ReadUShort();
        ushort count = reader.ReadUInt16();
        ushort[] substitutes = reader.ReadUInt16Array((int)count);
        ItemLoader coverage = ItemLoader.ReadItem(reader, offset + coverageOffset);
        return new LookupSubtable2(substitutes, coverage, flags);
    }

    public override bool TrySubstitute(SheetDataBase data, MatchState state, RuleCollection rules, FourCharTag feature, int index, int count)
    {
        ushort code = rules[index].GetCode();
        if (code == 0)
        {
            return false;
        }
        int coverageIndex = this.coverage.Load(code);
        if (coverageIndex > -1)
        {
            rules.SetCode(index, this.substitutes[coverageIndex]);
            return true;
        }
        return false;
    }
}
