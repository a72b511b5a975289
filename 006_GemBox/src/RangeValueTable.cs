/// <summary>
/// Represents a character to glyph index mapping over a contiguous range of codes.
/// Threading: This class is immutable and thread-safe.
/// </summary>
internal sealed class RangeValueTable : IndexMap
{
    private readonly ushort endCode;
    private readonly ushort[] glyphIdArray;

    private RangeValueTable(ushort endCode, ushort[] glyphIdArray)
    {
        this.endCode = endCode;
        this.glyphIdArray = glyphIdArray;
    }

    public static RangeValueTable Read(BigEndianReader reader)
    {
        var endCode = reader.ReadEnumUInt16();
        var segCount2 = reader.ReadEnumUInt16();
        var glyphIdArray = reader.ReadUInt16Array(segCount2);

        return new RangeValueTable(endCode, glyphIdArray);
    }

    public override int GetValue(ushort codePoint)
    {
        // Codes are mapped relative to the first stored code; anything outside the array maps to
        // glyph 0.
        var zeroBased = codePoint - endCode;

        if (zeroBased >= 0 && zeroBased < glyphIdArray.Length)
            return glyphIdArray[zeroBased];

        return 0;
    }
}
