/// <summary>
/// SetPosition keeps the raw value, unpacks its low eight bits into five named fields in aedr, and
/// prints aedr when debug logging is on.
/// </summary>
internal sealed class FlagRegister : NamedIndexBase
{
    public override void SetPosition(int value)
    {
        this.position = value;
        // Field widths are 1, 2, 1, 3 and 1 bits from bit 0 up; e.g. 181 gives 1, 2, 0, 3, 1, and
        // bits above 7 are ignored.
        this.aedr[ResourceStrings.GetString(-1865161120)] = value & 1;
        this.aedr[ResourceStrings.GetString(-1865161132)] = value >> 1 & 3;
        this.aedr[ResourceStrings.GetString(-1865161149)] = value >> 3 & 1;
        this.aedr[ResourceStrings.GetString(-1865161025)] = value >> 4 & 7;
        this.aedr[ResourceStrings.GetString(-1865161041)] = value >> 7 & 1;
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(this.aedr);
        }
    }
}
