/*
 * Record with id 156 that holds a start and end row plus a start and end label. The reading
 * constructor takes the two 32-bit rows and then the two strings. ProcessRecord writes them in
 * that exact order, so the two must change together. AppendDebugText writes one labelled line per
 * field.
 */
using System.Text;

#pragma warning disable 1591


internal sealed class RangeLabelRecord : RecordBase4
{
    private int startRow;
    private int endRow;
    private string startLabel;
    private string endLabel;


    public RangeLabelRecord(BinaryRecordReader reader)
    {
        this.SetStartRow(reader.ReadInt32());
        this.SetEndRow(reader.ReadInt32());
        this.SetStartLabel(reader.ReadString());
        this.SetEndLabel(reader.ReadString());
    }

    /// <summary>
    /// Leaves both rows at 0 and both labels null until the setters are called.
    /// </summary>
    public RangeLabelRecord()
    {
    }

    public override int GetRecordId()
    {
        return 156;
    }

    public int GetStartRow()
    {
        return this.startRow;
    }

    public void SetStartRow(int value)
    {
        this.startRow = value;
    }

    public int GetEndRow()
    {
        return this.endRow;
    }

    public void SetEndRow(int value)
    {
        this.endRow = value;
    }

    public string GetStartLabel()
    {
        return this.startLabel;
    }

    public void SetStartLabel(string value)
    {
        this.startLabel = value;
    }

    public string GetEndLabel()
    {
        return this.endLabel;
    }

    public void SetEndLabel(string value)
    {
        this.endLabel = value;
    }

    protected override void AppendDebugText(StringBuilder stringBuilder)
    {
        // Each line is a prefix label followed by the value. A null label adds just the prefix,
        // because concatenating with null adds nothing.
        stringBuilder.AppendLine(StringTable.GetLabel(-535154655) + this.GetStartRow().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535154602) + this.GetEndRow().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535154621) + this.GetStartLabel());
        stringBuilder.AppendLine(StringTable.GetLabel(-535154573) + this.GetEndLabel());
    }

    /// <summary>
    /// The write order must stay start row, end row, start label, end label to match the reading
    /// constructor.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetStartRow());
        writer.Write(this.GetEndRow());
        writer.WriteString(this.GetStartLabel());
        writer.WriteString(this.GetEndLabel());
    }
}
