/*
 * Reads fixed-format records out of a byte buffer and identifies each one by four-byte tags. The
 * static constructor packs resource strings into int tag values once. CreateFromBytes reads the
 * record's leading int and compares it against those tags to pick the concrete subclass. It passes
 * the caller's tag through to become Type. GetTypeName and GetCodeName map the Type and Code ints
 * back to their resource strings, and ToString joins them for display.
 */
using System;
using System.Text;

internal abstract class BaseRecord
{
    /// <summary>
    /// Each tag is a resource string packed into an int by ConvertToTagId in the static
    /// constructor. StyleSheetTag and SingleIndividualTag are built from the same resource id, so
    /// they always hold equal values.
    /// </summary>
    private static readonly int TableColumTag;
    private static readonly int StyleSheetTag;
    private static readonly int MarkPositionsTag;
    private static readonly int EdgeDfltTag;
    private static readonly int JustificationTag;
    private static readonly int IndividualAlignmentTag;
    private static readonly int GlyphPropsTag;
    private static readonly int ValueListTag;
    private static readonly int GlyphLocationTag;
    private static readonly int AlternateGlyphTag;
    private static readonly int GlyphMetricsTag;
    private static readonly int AsianSpecificTag;
    private static readonly int TransformationTag;
    private static readonly int RulesTag;
    private static readonly int SingleIndividualTag;
    private static readonly int SingleMarkTag;
    private static readonly int PairIndividualTag;
    private static readonly int SinglePositionLookupTag;
    private static readonly int BaseMarkTag;
    private static readonly int LigatureMarkTag;
    private static readonly int Mark2MarkTag;
    private static readonly int BlockHeaderTag;
    private static readonly int FixedRecordTag;
    private static readonly int IndexHeaderTag;
    /// <summary>
    /// Type is the tag handed in by the caller and is named through GetTypeName. Code is the
    /// record's first four bytes and is named through GetCodeName.
    /// </summary>
    public int Type;
    public int Code;
    public byte[] Data;
    public int Offset;
    public int Length;

    /// <summary>
    /// Reads Code from the four bytes at offset, so data must hold at least offset + 4 bytes. Data
    /// is stored as a reference to the caller's array, and Offset and Length only mark the record's
    /// slice without being checked against it.
    /// </summary>
    protected internal BaseRecord(int tag, byte[] data, int offset, int length)
    {
        Type = tag;
        Data = data;
        Offset = offset;
        Length = length;
        Code = BoxBase.ReadInt32(data, offset);
    }

    /// <summary>
    /// Runs once, before the class is first used, so every tag is set before GetCodeName,
    /// GetTypeName or CreateFromBytes compares against it.
    /// </summary>
    static BaseRecord()
    {
        TableColumTag = ConvertToTagId(StringResources.GetString(1104340440));
        StyleSheetTag = ConvertToTagId(StringResources.GetString(1104312586));
        MarkPositionsTag = ConvertToTagId(StringResources.GetString(1104312577));
        EdgeDfltTag = ConvertToTagId(StringResources.GetString(1104310548));
        JustificationTag = ConvertToTagId(StringResources.GetString(1104312775));
        IndividualAlignmentTag = ConvertToTagId(StringResources.GetString(1104312776));
        GlyphPropsTag = ConvertToTagId(StringResources.GetString(1104312829));
        ValueListTag = ConvertToTagId(StringResources.GetString(1104310553));
        GlyphLocationTag = ConvertToTagId(StringResources.GetString(1104312806));
        AlternateGlyphTag = ConvertToTagId(StringResources.GetString(1104312811));
        GlyphMetricsTag = ConvertToTagId(StringResources.GetString(1104312604));
        AsianSpecificTag = ConvertToTagId(StringResources.GetString(1104312786));
        TransformationTag = ConvertToTagId(StringResources.GetString(1104310530));
        RulesTag = ConvertToTagId(StringResources.GetString(1104310583));
        SingleIndividualTag = ConvertToTagId(StringResources.GetString(1104312586));
        SingleMarkTag = ConvertToTagId(StringResources.GetString(1104335470));
        PairIndividualTag = ConvertToTagId(StringResources.GetString(1104310584));
        SinglePositionLookupTag = ConvertToTagId(StringResources.GetString(1104310573));
        BaseMarkTag = ConvertToTagId(StringResources.GetString(1104312745));
        LigatureMarkTag = ConvertToTagId(StringResources.GetString(1104310614));
        Mark2MarkTag = ConvertToTagId(StringResources.GetString(1104310619));
        BlockHeaderTag = ConvertToTagId(StringResources.GetString(1104310604));
        FixedRecordTag = ConvertToTagId(StringResources.GetString(1104310641));
        IndexHeaderTag = ConvertToTagId(StringResources.GetString(1104336099));
    }

    /// <summary>
    /// Tests the code against the tags in a fixed order, so the first equal tag decides the string.
    /// A code matching none of them gets one shared default resource string.
    /// </summary>
    public static string GetCodeName(int tag)
    {
        if (tag == SingleIndividualTag)
            return StringResources.GetString(1104312586);
        else if (tag == SingleMarkTag)
            return StringResources.GetString(1104312586);
        else if (tag == PairIndividualTag)
            return StringResources.GetString(1104310584);
        else if (tag == SinglePositionLookupTag)
            return StringResources.GetString(1104310573);
        else if (tag == BaseMarkTag)
            return StringResources.GetString(1104312745);
        else if (tag == LigatureMarkTag)
            return StringResources.GetString(1104310614);
        else if (tag == Mark2MarkTag)
            return StringResources.GetString(1104310619);
        else if (tag == BlockHeaderTag)
            return StringResources.GetString(1104310604);
        else if (tag == FixedRecordTag)
            return StringResources.GetString(1104310641);
        else if (tag == IndexHeaderTag)
            return StringResources.GetString(1104336099);
        return StringResources.GetString(1104310650);
    }

    /// <summary>
    /// Same ordered matching as GetCodeName, but over the type tags. An unmatched value returns a
    /// different default string than GetCodeName uses.
    /// </summary>
    public static string GetTypeName(int tag)
    {
        if (tag == TableColumTag)
            return StringResources.GetString(1104340440);
        else if (tag == StyleSheetTag)
            return StringResources.GetString(1104312586);
        else if (tag == MarkPositionsTag)
            return StringResources.GetString(1104312577);
        else if (tag == EdgeDfltTag)
            return StringResources.GetString(1104310548);
        else if (tag == JustificationTag)
            return StringResources.GetString(1104312775);
        else if (tag == IndividualAlignmentTag)
            return StringResources.GetString(1104312776);
        else if (tag == GlyphPropsTag)
            return StringResources.GetString(1104312829);
        else if (tag == GlyphLocationTag)
            return StringResources.GetString(1104312806);
        else if (tag == AlternateGlyphTag)
            return StringResources.GetString(1104312811);
        else if (tag == GlyphMetricsTag)
            return StringResources.GetString(1104312604);
        else if (tag == AsianSpecificTag)
            return StringResources.GetString(1104312786);
        else if (tag == TransformationTag)
            return StringResources.GetString(1104310530);
        else if (tag == RulesTag)
            return StringResources.GetString(1104310583);
        return StringResources.GetString(1104285335);
    }

    /// <summary>
    /// Reads the same leading int that the constructor stores as Code and builds the subclass
    /// matching it. The tag argument only becomes the new record's Type. The checks run in order,
    /// so if several tags share a value, the earliest check wins.
    /// </summary>
    public static BaseRecord CreateFromBytes(int tag, byte[] data, int offset, int length)
    {
        int message = BoxBase.ReadInt32(data, offset);

        if (message == SingleIndividualTag)
            return new EncodedTextBlock(tag, data, offset, length);
        else if (message == SingleMarkTag)
            return new NamedTableRecord(tag, data, offset, length);
        else if (message == BaseMarkTag)
            return new Descriptor2(tag, data, offset, length);
        else if (message == LigatureMarkTag)
            return new DataRecordFour(tag, data, offset, length);
        else if (message == PairIndividualTag)
            return new DescriptorBox(tag, data, offset, length);
        else if (message == SinglePositionLookupTag)
            return new DataRecordSix(tag, data, offset, length);
        else if (message == Mark2MarkTag)
            return new RecordHeader4(tag, data, offset, length);
        else if (message == BlockHeaderTag)
            return new BlockHeader(tag, data, offset, length);
        else if (message == FixedRecordTag)
            return new FixedRecord(tag, data, offset, length);
        else if (message == IndexHeaderTag)
            return new IndexHeader(tag, data, offset, length);

        // BitConverter.GetBytes uses machine byte order, so on little-endian hardware the bytes
        // come out reversed relative to the tag string. For example, a code packed from "abcd" by
        // ConvertToTagId prints as "dcba" in the message, next to its decimal value.
        byte[] bytes = BitConverter.GetBytes(message);
        throw new ArgumentException(
            StringResources.GetString(1104285327) + 
            Encoding.UTF8.GetString(bytes, 0, bytes.Length) +
            StringResources.GetString(1104285370) + 
            message.ToString() +
            StringResources.GetString(1104334907)
            );
    }

    /// <summary>
    /// Type and Code are named separately, so an unknown value on either side shows that side's
    /// default string rather than failing.
    /// </summary>
    public override string ToString()
    {
        return
            GetTypeName(Type) +
            StringResources.GetString(1104303498) +
            GetCodeName(Code);
    }

    /// <summary>
    /// Reverses the UTF-8 bytes so that on a little-endian machine the first character lands in the
    /// high byte. For example, "abcd" becomes bytes 64 63 62 61, which ToInt32 reads as 0x61626364.
    /// Only the first four reversed bytes are read, i.e. the string's last four. A string shorter
    /// than four bytes makes ToInt32 throw.
    /// </summary>
    private static int ConvertToTagId(string tag)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(tag);
        Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }
}
