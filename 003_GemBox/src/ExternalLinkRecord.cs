/*
 * Holds record 494: a cell range header followed by four strings. The reading constructor takes
 * the header and then the first through fourth values in that order. ProcessRecord writes them
 * back in the same order, so the two must change together.
 */
using System.Runtime.CompilerServices;

internal sealed class ExternalLinkRecord : RecordBase4
{
    private CellRangeBounds header;
    private string firstValue;

    /// <summary>
    /// With the parameterless constructor, the last three values start empty, while header and
    /// firstValue keep their defaults until set.
    /// </summary>
    private string secondValue = string.Empty;
    private string thirdValue = string.Empty;
    private string fourthValue = string.Empty;

    public ExternalLinkRecord(BinaryRecordReader executor)
    {
        this.SetHeader(new CellRangeBounds(executor));

        // Each value comes from its own bmzo call, in field order.
        this.SetFirstValue(executor.bmzo());
        this.SetSecondValue(executor.bmzo());

        this.SetThirdValue(executor.bmzo());
        this.SetFourthValue(executor.bmzo());
    }

    public ExternalLinkRecord()
    {
    }

    [SpecialName]
    public override int GetRecordId()
    {
        return 494;
    }

    public CellRangeBounds GetHeader() => this.header;
    public void SetHeader(CellRangeBounds value) => this.header = value;

    public string GetFirstValue() => this.firstValue;
    public void SetFirstValue(string value) => this.firstValue = value;

    public string GetSecondValue() => this.secondValue;
    public void SetSecondValue(string value) => this.secondValue = value;

    public string GetThirdValue() => this.thirdValue;
    public void SetThirdValue(string value) => this.thirdValue = value;

    public string GetFourthValue() => this.fourthValue;
    public void SetFourthValue(string value) => this.fourthValue = value;

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        this.GetHeader().WriteTo(writer);

        writer.WriteString(this.GetFirstValue());

        writer.WriteString(this.GetSecondValue());

        writer.WriteString(this.GetThirdValue());

        writer.WriteString(this.GetFourthValue());
    }
}
