/// <summary>
/// Stores a position and unpacks it into named fields: bit 2 under FlagKey, bits 3–4 under ModeKey,
/// so 28 yields 1 and 3.
/// </summary>
internal sealed class BitfieldState : NamedIndexBase
{
    public BitfieldState()
    {
    }

    public static string FlagKey = ResourceStrings.GetString(-1865163944),
        ModeKey = ResourceStrings.GetString(-1865163842);

    public override void SetPosition(int value)
    {
        position = value;
        values[FlagKey] = (value >> 2) & 1;
        values[ModeKey] = (value >> 3) & 3;

        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(values);
        }
    }
}
