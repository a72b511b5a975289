/// <summary>
/// Record with four flags and six strings.
/// </summary>
internal sealed class RecordHeader5 : RecordBase4
{
    /// <summary>
    /// The four flags fill the first four bits of the record body in this order. The six strings
    /// follow the 16-bit flag block, also in field order.
    /// </summary>
    bool flagOne;
    bool flagTwo;
    bool flagThree;
    bool flagFour;
    string textOne;
    string textTwo;
    string textThree;
    string textFour;
    string textFive;
    string textSix;
    /// <summary>
    /// Parse a new record from the data stream.
    /// </summary>
    public RecordHeader5(BinaryRecordReader reader)
    {
        // This read order must match the write order in ProcessRecord field for field, or a record
        // written and read back would not come out the same.
        SetFlagOne(reader.ReadBit());
        SetFlagTwo(reader.ReadBit());
        SetFlagThree(reader.ReadBit());
        SetFlagFour(reader.ReadBit());
        // Four flag bits plus 12 skipped bits make a 16-bit block, so the strings start after it.
        // The writer emits these 12 bits as zeros.
        reader.SkipBits(12);
        // Each string is read in turn with ReadString. How its length is stored is left to the
        // reader.
        SetTextOne(reader.ReadString());
        SetTextTwo(reader.ReadString());
        SetTextThree(reader.ReadString());
        SetTextFour(reader.ReadString());
        SetTextFive(reader.ReadString());
        SetTextSix(reader.ReadString());
    }
    /// <summary>
    /// Init the object.
    /// </summary>
    public RecordHeader5()
    {
    }
    /// <summary>
    /// Record identifier.
    /// </summary>
    public override int GetRecordId()
    {
        // The same fixed identifier is returned for every instance, whichever constructor built
        // it.
        return 479;
    }
    public bool GetFlagOne()
    {
        return flagOne;
    }
    public void SetFlagOne(bool value)
    {
        flagOne = value;
    }
    public bool GetFlagTwo()
    {
        return flagTwo;
    }
    public void SetFlagTwo(bool value)
    {
        flagTwo = value;
    }
    public bool GetFlagThree()
    {
        return flagThree;
    }
    public void SetFlagThree(bool value)
    {
        flagThree = value;
    }
    public bool GetFlagFour()
    {
        return flagFour;
    }
    public void SetFlagFour(bool value)
    {
        flagFour = value;
    }
    public string GetTextOne()
    {
        return textOne;
    }
    public void SetTextOne(string value)
    {
        textOne = value;
    }
    public string GetTextTwo()
    {
        return textTwo;
    }
    public void SetTextTwo(string value)
    {
        textTwo = value;
    }
    public string GetTextThree()
    {
        return textThree;
    }
    public void SetTextThree(string value)
    {
        textThree = value;
    }
    public string GetTextFour()
    {
        return textFour;
    }
    public void SetTextFour(string value)
    {
        textFour = value;
    }
    public string GetTextFive()
    {
        return textFive;
    }
    public void SetTextFive(string value)
    {
        textFive = value;
    }
    public string GetTextSix()
    {
        return textSix;
    }
    public void SetTextSix(string value)
    {
        textSix = value;
    }
    /// <summary>
    /// Write to the specified data stream.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        // This mirrors the parsing constructor: four flag bits, twelve zero bits, then the six
        // strings in the same order.
        writer.WriteBit(GetFlagOne());
        writer.WriteBit(GetFlagTwo());
        writer.WriteBit(GetFlagThree());
        writer.WriteBit(GetFlagFour());
        writer.WriteZeroBits(12);
        writer.WriteString(GetTextOne());
        writer.WriteString(GetTextTwo());
        writer.WriteString(GetTextThree());
        writer.WriteString(GetTextFour());
        writer.WriteString(GetTextFive());
        writer.WriteString(GetTextSix());
    }
}
