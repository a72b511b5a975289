#nullable disable
using System.Linq;


internal sealed class NameRecord : RecordBase4
{
    private string name;

    public NameRecord(BinaryRecordReader reader)
    {
        SetName(reader.ReadString());
    }

    public NameRecord() : base()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 552;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.WriteString(GetName());
    }
}
