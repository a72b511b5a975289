/// <summary>
/// A packet whose version and size are tied to fixed equality constraints, both passed to the base
/// constructor, and whose only content is one unsigned key written by WriteContent. CreateDefault
/// fills the version, size and key from the expected values of the three constraints. Clone copies
/// the current version, size and key into a new instance. SetKey does not check its value, so
/// KeyConstraint's value reaches a record only through CreateDefault.
/// </summary>
internal sealed class ConfigRecord : PacketBase<ConfigRecord>
{
    private static readonly Constraint<ushort>.EqualsConstraint VersionConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 20);
    private static readonly Constraint<uint>.EqualsConstraint SizeConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535362227), 4u);
    private static readonly Constraint<uint>.EqualsConstraint KeyConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150965), 1033u);

    private uint key;

    public ConfigRecord() : base(VersionConstraint, SizeConstraint)
    {
    }

    public uint GetKey()
    {
        return key;
    }

    public void SetKey(uint value)
    {
        key = value;
    }

    protected override void WriteContent(BinaryStringWriter writer)
    {
        writer.Write(GetKey());
    }

    public static ConfigRecord CreateDefault()
    {
        var record = new ConfigRecord();
        record.SetVersion(VersionConstraint.GetValue());
        record.SetSize(SizeConstraint.GetValue());
        record.SetKey(KeyConstraint.GetValue());
        return record;
    }

    public override ConfigRecord Clone()
    {
        var record = new ConfigRecord();
        record.SetVersion(GetVersion());
        record.SetSize(GetSize());
        record.SetKey(GetKey());
        return record;
    }
}
