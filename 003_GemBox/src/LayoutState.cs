/// <summary>
/// Binary record with id 678 holding an unsigned version, sixteen integer slots and a ChartLayout.
/// The reading constructor takes them in that order: version as UInt32, each slot as Int32 from 01
/// to 16, then the layout built from the same reader. ProcessRecord writes them back in the
/// identical sequence, so any change to one order must be made in the other. The parameterless
/// constructor leaves every number at zero and the layout unset until SetLayout.
/// </summary>
internal sealed class LayoutState : RecordBase4, IIntegerProperties
{
    uint version;
    int slot01;
    int slot02;
    int slot03;
    int slot04;
    int slot05;
    int slot06;
    int slot07;
    int slot08;
    int slot09;
    int slot10;
    int slot11;
    int slot12;
    int slot13;
    int slot14;
    int slot15;
    int slot16;
    ChartLayout layout;

    public LayoutState(BinaryRecordReader reader)
    {
        SetVersion(reader.ReadUInt32());
        WriteSlot01(reader.ReadInt32());
        WriteSlot02(reader.ReadInt32());
        WriteSlot03(reader.ReadInt32());
        WriteSlot04(reader.ReadInt32());
        WriteSlot05(reader.ReadInt32());
        WriteSlot06(reader.ReadInt32());
        WriteSlot07(reader.ReadInt32());
        WriteSlot08(reader.ReadInt32());
        WriteSlot09(reader.ReadInt32());
        WriteSlot10(reader.ReadInt32());
        WriteSlot11(reader.ReadInt32());
        WriteSlot12(reader.ReadInt32());
        WriteSlot13(reader.ReadInt32());
        WriteSlot14(reader.ReadInt32());
        WriteSlot15(reader.ReadInt32());
        WriteSlot16(reader.ReadInt32());
        SetLayout(new ChartLayout(reader));
    }

    public LayoutState()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 678;
    }

    public uint GetVersion()
    {
        return version;
    }

    public void SetVersion(uint value)
    {
        version = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot01()
    {
        return slot01;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot01(int value)
    {
        slot01 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot02()
    {
        return slot02;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot02(int value)
    {
        slot02 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot03()
    {
        return slot03;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot03(int value)
    {
        slot03 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot04()
    {
        return slot04;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot04(int value)
    {
        slot04 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot05()
    {
        return slot05;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot05(int value)
    {
        slot05 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot06()
    {
        return slot06;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot06(int value)
    {
        slot06 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot07()
    {
        return slot07;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot07(int value)
    {
        slot07 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot08()
    {
        return slot08;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot08(int value)
    {
        slot08 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot09()
    {
        return slot09;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot09(int value)
    {
        slot09 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot10()
    {
        return slot10;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot10(int value)
    {
        slot10 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot11()
    {
        return slot11;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot11(int value)
    {
        slot11 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot12()
    {
        return slot12;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot12(int value)
    {
        slot12 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot13()
    {
        return slot13;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot13(int value)
    {
        slot13 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot14()
    {
        return slot14;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot14(int value)
    {
        slot14 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot15()
    {
        return slot15;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot15(int value)
    {
        slot15 = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadSlot16()
    {
        return slot16;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteSlot16(int value)
    {
        slot16 = value;
    }

    public ChartLayout GetLayout()
    {
        return layout;
    }

    public void SetLayout(ChartLayout value)
    {
        layout = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(GetVersion());
        writer.Write(ReadSlot01());
        writer.Write(ReadSlot02());
        writer.Write(ReadSlot03());
        writer.Write(ReadSlot04());
        writer.Write(ReadSlot05());
        writer.Write(ReadSlot06());
        writer.Write(ReadSlot07());
        writer.Write(ReadSlot08());
        writer.Write(ReadSlot09());
        writer.Write(ReadSlot10());
        writer.Write(ReadSlot11());
        writer.Write(ReadSlot12());
        writer.Write(ReadSlot13());
        writer.Write(ReadSlot14());
        writer.Write(ReadSlot15());
        writer.Write(ReadSlot16());
        GetLayout().WriteTo(writer);
    }
}
