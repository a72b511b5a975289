/// <summary>
/// A binary record with id 535 that holds a 16-bit format version and sixteen 32-bit integer slots.
/// The reader constructor fills the fields in a fixed order, and ProcessRecord writes them back in
/// that same order, so a record that is read and then written keeps its values. The parameterless
/// constructor leaves every field zero, for building a record from scratch. The slots carry no
/// meaning of their own here and are plain get/set pairs.
/// </summary>
internal sealed class MetricsRecord : RecordBase4, IIntegerProperties
{
    /// <summary>
    /// Comes first in the serialized form, ahead of every slot.
    /// </summary>
    private ushort formatVersion;
    private int slot01;
    private int slot02;
    private int slot03;
    private int slot04;
    private int slot05;
    private int slot06;
    private int slot07;
    private int slot08;
    private int slot09;
    private int slot10;
    private int slot11;
    private int slot12;
    private int slot13;
    private int slot14;
    private int slot15;
    private int slot16;

    /// <summary>
    /// Reads a ushort, then slot01 through slot16 as Int32 values. This sequence is the layout and
    /// must match ProcessRecord exactly; swapping two reads would place each value in the wrong
    /// slot and write it back there.
    /// </summary>
    public MetricsRecord(BinaryRecordReader reader)
    {
        this.SetFormatVersion(reader.ReadUInt16());
        this.WriteSlot01(reader.ReadInt32());
        this.WriteSlot02(reader.ReadInt32());
        this.WriteSlot03(reader.ReadInt32());
        this.WriteSlot04(reader.ReadInt32());
        this.WriteSlot05(reader.ReadInt32());
        this.WriteSlot06(reader.ReadInt32());
        this.WriteSlot07(reader.ReadInt32());
        this.WriteSlot08(reader.ReadInt32());
        this.WriteSlot09(reader.ReadInt32());
        this.WriteSlot10(reader.ReadInt32());
        this.WriteSlot11(reader.ReadInt32());
        this.WriteSlot12(reader.ReadInt32());
        this.WriteSlot13(reader.ReadInt32());
        this.WriteSlot14(reader.ReadInt32());
        this.WriteSlot15(reader.ReadInt32());
        this.WriteSlot16(reader.ReadInt32());
    }

    public MetricsRecord()
    {
    }

    /// <summary>
    /// A fixed identifier, returned by every instance whatever its field values.
    /// </summary>
    public override int GetRecordId()
        => 535;

    public ushort GetFormatVersion()
        => this.formatVersion;

    public void SetFormatVersion(ushort value)
        => this.formatVersion = value;

    public int ReadSlot01()
        => this.slot01;

    public void WriteSlot01(int value)
        => this.slot01 = value;

    public int ReadSlot02()
        => this.slot02;

    public void WriteSlot02(int value)
        => this.slot02 = value;

    public int ReadSlot03()
        => this.slot03;

    public void WriteSlot03(int value)
        => this.slot03 = value;

    public int ReadSlot04()
        => this.slot04;

    public void WriteSlot04(int value)
        => this.slot04 = value;

    public int ReadSlot05()
        => this.slot05;

    public void WriteSlot05(int value)
        => this.slot05 = value;

    public int ReadSlot06()
        => this.slot06;

    public void WriteSlot06(int value)
        => this.slot06 = value;

    public int ReadSlot07()
        => this.slot07;

    public void WriteSlot07(int value)
        => this.slot07 = value;

    public int ReadSlot08()
        => this.slot08;

    public void WriteSlot08(int value)
        => this.slot08 = value;

    public int ReadSlot09()
        => this.slot09;

    public void WriteSlot09(int value)
        => this.slot09 = value;

    public int ReadSlot10()
        => this.slot10;

    public void WriteSlot10(int value)
        => this.slot10 = value;

    public int ReadSlot11()
        => this.slot11;

    public void WriteSlot11(int value)
        => this.slot11 = value;

    public int ReadSlot12()
        => this.slot12;

    public void WriteSlot12(int value)
        => this.slot12 = value;

    public int ReadSlot13()
        => this.slot13;

    public void WriteSlot13(int value)
        => this.slot13 = value;

    public int ReadSlot14()
        => this.slot14;

    public void WriteSlot14(int value)
        => this.slot14 = value;

    public int ReadSlot15()
        => this.slot15;

    public void WriteSlot15(int value)
        => this.slot15 = value;

    public int ReadSlot16()
        => this.slot16;

    public void WriteSlot16(int value)
        => this.slot16 = value;

    /// <summary>
    /// Writes the version, then slot01 to slot16, in the order the reader constructor reads them.
    /// Adding or removing a slot means changing both lists together, or a written record would no
    /// longer read back correctly.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetFormatVersion());
        writer.Write(this.ReadSlot01());
        writer.Write(this.ReadSlot02());
        writer.Write(this.ReadSlot03());
        writer.Write(this.ReadSlot04());
        writer.Write(this.ReadSlot05());
        writer.Write(this.ReadSlot06());
        writer.Write(this.ReadSlot07());
        writer.Write(this.ReadSlot08());
        writer.Write(this.ReadSlot09());
        writer.Write(this.ReadSlot10());
        writer.Write(this.ReadSlot11());
        writer.Write(this.ReadSlot12());
        writer.Write(this.ReadSlot13());
        writer.Write(this.ReadSlot14());
        writer.Write(this.ReadSlot15());
        writer.Write(this.ReadSlot16());
    }
}
