/// <summary>
/// Record holding one uint index and five double fields. The reading constructor fills them in the
/// order index, scale, offset, step, limit, weight, and WriteTo writes them back in that same
/// order. The parameterless constructor leaves every field zero.
/// </summary>
internal sealed class ParameterBlock : RecordBase5
{
    private uint index;
    private double scale;
    private double offset;
    private double step;
    private double limit;
    private double weight;

    /// <summary>
    /// One bmzj read followed by five bmze reads; this order must match WriteTo, or a round trip
    /// puts values into the wrong fields.
    /// </summary>
    public ParameterBlock(BinaryRecordReader reader)
    {
        this.SetIndex(reader.bmzj());
        this.SetScale(reader.bmze());
        this.SetOffset(reader.bmze());
        this.SetStep(reader.bmze());
        this.SetLimit(reader.bmze());
        this.SetWeight(reader.bmze());
    }

    public ParameterBlock()
    {
    }

    public uint GetIndex()
    {
        return this.index;
    }

    public void SetIndex(uint value)
    {
        this.index = value;
    }

    public double GetScale()
    {
        return this.scale;
    }

    public void SetScale(double value)
    {
        this.scale = value;
    }

    public double GetOffset()
    {
        return this.offset;
    }

    public void SetOffset(double value)
    {
        this.offset = value;
    }

    public double GetStep()
    {
        return this.step;
    }

    public void SetStep(double value)
    {
        this.step = value;
    }

    public double GetLimit()
    {
        return this.limit;
    }

    public void SetLimit(double value)
    {
        this.limit = value;
    }

    public double GetWeight()
    {
        return this.weight;
    }

    public void SetWeight(double value)
    {
        this.weight = value;
    }

    /// <summary>
    /// The field order mirrors the reading constructor exactly.
    /// </summary>
    public override void WriteTo(BinaryBitWriter writer)
    {
        writer.Write(this.GetIndex());
        writer.Write(this.GetScale());
        writer.Write(this.GetOffset());
        writer.Write(this.GetStep());
        writer.Write(this.GetLimit());
        writer.Write(this.GetWeight());
    }
}
