/// <summary>
/// Unpacks a 16-bit big-endian value into four booleans and one byte. Bits 0 to 3 become the four
/// flags. The byte is the value shifted right by 7, so its low 8 bits are bits 7 to 14. Bits 4 to 6
/// and bit 15 are dropped. For example, 0x0185 gives true, false, true and false for the four
/// flags, and 389 &gt;&gt; 7 = 3 for the byte.
/// </summary>
internal readonly struct AxisFlags
{
    private readonly bool flagOne;
    private readonly bool flagTwo;
    private readonly bool flagThree;
    private readonly bool flagFour;
    private readonly byte byteValue;

    private AxisFlags(bool one, bool two, bool three, bool four, byte value)
    {
        flagOne = one;
        flagTwo = two;
        flagThree = three;
        flagFour = four;
        byteValue = value;
    }

    public bool IsFlagOne()
    {
        return flagOne;
    }

    public bool IsFlagTwo()
    {
        return flagTwo;
    }

    public bool IsFlagThree()
    {
        return flagThree;
    }

    public bool IsFlagFour()
    {
        return flagFour;
    }

    public byte GetByteValue()
    {
        return byteValue;
    }

    public static AxisFlags Read(BigEndianReader reader)
    {
        ushort flags = reader.ReadEnumUInt16();
        bool one = (flags & 0b0000_0000_0000_0001) == 0b0000_0000_0000_0001;
        bool two = ((flags >> 1) & 0b0000_0000_0000_0001) == 0b0000_0000_0000_0001;
        bool three = ((flags >> 2) & 0b0000_0000_0000_0001) == 0b0000_0000_0000_0001;
        bool four = ((flags >> 3) & 0b0000_0000_0000_0001) == 0b0000_0000_0000_0001;
        byte value = (byte)(flags >> 7);
        return new AxisFlags(one, two, three, four, value);
    }
}
