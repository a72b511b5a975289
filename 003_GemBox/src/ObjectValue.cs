/// <summary>
/// Holds a scale and a nested header record. Reading skips a reserved field, then reads the double
/// and the nested record; writing emits 16 zero bits, the scale, then the nested record in the same
/// order. The parameterless constructor leaves the inner record null, so it must be set before
/// writing.
/// </summary>
sealed class ObjectValue : RecordBase5
{
    private ExtendedHeaderRecord inner;
    private double scale;

    public ObjectValue(BinaryRecordReader src)
    {
        src.ReadReserved();
        SetScale(src.ReadDouble());
        SetInner(new ExtendedHeaderRecord(src));
    }

    public ObjectValue()
    {
    }

    public ExtendedHeaderRecord GetInner()
    {
        return inner;
    }

    public void SetInner(ExtendedHeaderRecord value)
    {
        inner = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public override void WriteTo(BinaryBitWriter generator)
    {
        generator.WriteZeroBits(16);
        generator.Write(GetScale());
        GetInner().WriteTo(generator);
    }
}
