/// <exclude/>
internal sealed class ShortValueRecord : RecordBase<ShortValueRecord>
{
    /// <summary>
    /// The base receives CountCheck, an EqualityValidator pairing "cswNew" with 40.
    /// </summary>
    public ShortValueRecord() : base(CountCheck)
    {
    }

    private static readonly Validator<ushort>.EqualityValidator CountCheck = new Validator<ushort>.EqualityValidator("cswNew", (ushort)40);
    private static readonly Validator<uint>.EqualityValidator ExtendByDefaultCheck = new Validator<uint>.EqualityValidator("fExtendByDefault", (uint)0b0000_0000_0000_0000_0000_0000_0000_0000); // x.fExtendByDefault == false

    protected override void WriteValue(PaddedStringWriter writer)
    {
        // Writes ExtendByDefaultCheck.GetValue(), read from a static validator shared by all
        // instances, rather than per-instance state.
        writer.Write(ExtendByDefaultCheck.GetValue());
    }

    public override ShortValueRecord Clone()
    {
        ShortValueRecord clone = new ShortValueRecord();
        // Clone copies the single value read through __n65ce78b65f5dcf62d7076b63 into the new
        // record.
        clone.__n013a075e5ad1088c0bf3cd33(__n65ce78b65f5dcf62d7076b63());

        return clone;
    }
}
