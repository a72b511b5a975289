/// <summary>
/// Holds a base value and thirteen further 16-bit values read from a binary table. Read(Archive)
/// opens the named entry, parses it with Read(BinaryStreamReader) and disposes the reader
/// afterwards. Parsing reads a fixed-point version and then the base value. When the version is
/// exactly 0.5 it stops there and the thirteen values stay 0; any other version reads all thirteen
/// in order and passes them to the full constructor in the same order. The values never change
/// after construction.
/// </summary>
internal sealed class WordSequence2 : ProtectedBase
{
    private readonly ushort value1;
    private readonly ushort value2;
    private readonly ushort value3;
    private readonly ushort value4;
    private readonly ushort value5;
    private readonly ushort value6;
    private readonly ushort value7;
    private readonly ushort value8;
    private readonly ushort value9;
    private readonly ushort value10;
    private readonly ushort value11;
    private readonly ushort value12;
    private readonly ushort value13;
    private readonly ushort baseValue;

    public WordSequence2(ushort baseValue)
    {
        this.baseValue = baseValue;
    }

    public WordSequence2(ushort baseValue, ushort value1, ushort value2, ushort value3, ushort value4, ushort value5, ushort value6, ushort value7, ushort value8, ushort value9, ushort value10, ushort value11, ushort value12, ushort value13)
        : this(baseValue)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.value3 = value3;
        this.value4 = value4;
        this.value5 = value5;
        this.value6 = value6;
        this.value7 = value7;
        this.value8 = value8;
        this.value9 = value9;
        this.value10 = value10;
        this.value11 = value11;
        this.value12 = value12;
        this.value13 = value13;
    }

    public ushort GetValue1()
    {
        return this.value1;
    }

    public ushort GetValue2()
    {
        return this.value2;
    }

    public ushort GetValue3()
    {
        return this.value3;
    }

    public ushort GetValue4()
    {
        return this.value4;
    }

    public ushort GetValue5()
    {
        return this.value5;
    }

    public ushort GetValue6()
    {
        return this.value6;
    }

    public ushort GetValue7()
    {
        return this.value7;
    }

    public ushort GetValue8()
    {
        return this.value8;
    }

    public ushort GetValue9()
    {
        return this.value9;
    }

    public ushort GetValue10()
    {
        return this.value10;
    }

    public ushort GetValue11()
    {
        return this.value11;
    }

    public ushort GetValue12()
    {
        return this.value12;
    }

    public ushort GetValue13()
    {
        return this.value13;
    }

    public ushort GetBaseValue()
    {
        return this.baseValue;
    }

    public static WordSequence2 Read(Archive archive)
    {
        using (BinaryStreamReader reader = archive.OpenEntry(StringTable.Get(-1060728723)))
        {
            return Read(reader);
        }
    }

    public static WordSequence2 Read(BinaryStreamReader reader)
    {
        float version = reader.ReadFixed();
        ushort baseValue = reader.ReadUInt16();
        if (version == (float)0.5)
            return new WordSequence2(baseValue);

        ushort value1 = reader.ReadUInt16();
        ushort value2 = reader.ReadUInt16();
        ushort value3 = reader.ReadUInt16();
        ushort value4 = reader.ReadUInt16();
        ushort value5 = reader.ReadUInt16();
        ushort value6 = reader.ReadUInt16();
        ushort value7 = reader.ReadUInt16();
        ushort value8 = reader.ReadUInt16();
        ushort value9 = reader.ReadUInt16();
        ushort value10 = reader.ReadUInt16();
        ushort value11 = reader.ReadUInt16();
        ushort value12 = reader.ReadUInt16();
        ushort value13 = reader.ReadUInt16();

        return new WordSequence2(baseValue, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13);
    }
}
