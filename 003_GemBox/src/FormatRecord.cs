/*
 * Identifies tagged binary records by four-byte codes and builds the matching record subclass. The
 * static constructor turns label strings into integer tags with ToTag. Create reads the tag at a
 * record's offset and picks a subclass by comparing it with the name codes. The Describe methods
 * map a code back to its label. Each record keeps its format id, the shared byte array, the offset
 * and length of its slice, and the tag read at that offset.
 */
using System;
using System.Text;

internal abstract class FormatRecord
{
    private static readonly int formatCode1;
    private static readonly int formatCode2;
    private static readonly int formatCode3;
    private static readonly int formatCode4;
    private static readonly int formatCode5;
    private static readonly int formatCode6;
    private static readonly int formatCode7;
    private static readonly int formatCode8;
    private static readonly int formatCode9;
    private static readonly int formatCode10;
    private static readonly int formatCode11;
    private static readonly int formatCode12;
    private static readonly int formatCode13;
    private static readonly int formatCode14;
    private static readonly int nameCode1;
    private static readonly int nameCode2;
    private static readonly int nameCode3;
    private static readonly int nameCode4;
    private static readonly int nameCode5;
    private static readonly int nameCode6;
    private static readonly int nameCode7;
    private static readonly int nameCode8;
    private static readonly int nameCode9;
    private static readonly int nameCode10;

    /// <summary>
    /// These fields are public and writable, and the byte array is the caller's own array, stored
    /// without copying.
    /// </summary>
    public int formatId;
    public int nameCode;
    public byte[] data;
    public int offset;
    public int length;

    protected internal FormatRecord(int formatId, byte[] data, int offset, int length)
    {
        this.formatId = formatId;
        this.data = data;
        this.offset = offset;
        this.length = length;
        // Read with the same BinaryHelper.ReadTag call that Create dispatches on, so a record's
        // nameCode matches the tag that chose its subclass.
        this.nameCode = BinaryHelper.ReadTag(data, offset);
    }

    /// <summary>
    /// Runs once before any static member is used, so Create and the Describe methods always see
    /// the computed tags.
    /// </summary>
    static FormatRecord()
    {
        formatCode1 = ToTag(StringTable.GetLabel(-535603233));
        formatCode2 = ToTag(StringTable.GetLabel(-535565815));
        formatCode3 = ToTag(StringTable.GetLabel(-535565794));
        formatCode4 = ToTag(StringTable.GetLabel(-535563533));
        formatCode5 = ToTag(StringTable.GetLabel(-535565604));
        formatCode6 = ToTag(StringTable.GetLabel(-535565609));
        formatCode7 = ToTag(StringTable.GetLabel(-535565630));
        formatCode8 = ToTag(StringTable.GetLabel(-535563538));
        formatCode9 = ToTag(StringTable.GetLabel(-535565571));
        formatCode10 = ToTag(StringTable.GetLabel(-535565592));
        formatCode11 = ToTag(StringTable.GetLabel(-535565597));
        formatCode12 = ToTag(StringTable.GetLabel(-535565663));
        formatCode13 = ToTag(StringTable.GetLabel(-535563751));
        formatCode14 = ToTag(StringTable.GetLabel(-535563756));
        // nameCode1 is built from the same label as formatCode2, so the two tags are equal.
        nameCode1 = ToTag(StringTable.GetLabel(-535565815));
        nameCode2 = ToTag(StringTable.GetLabel(-535607795));
        nameCode3 = ToTag(StringTable.GetLabel(-535563761));
        nameCode4 = ToTag(StringTable.GetLabel(-535563718));
        nameCode5 = ToTag(StringTable.GetLabel(-535565642));
        nameCode6 = ToTag(StringTable.GetLabel(-535563723));
        nameCode7 = ToTag(StringTable.GetLabel(-535563744));
        nameCode8 = ToTag(StringTable.GetLabel(-535563685));
        nameCode9 = ToTag(StringTable.GetLabel(-535563690));
        nameCode10 = ToTag(StringTable.GetLabel(-535608184));
    }

    /// <summary>
    /// Checks run in order and the first match wins; a code matching none gets a fallback label.
    /// </summary>
    public static string DescribeNameCode(int code)
    {
        if (code == nameCode1)
        {
            return StringTable.GetLabel(-535565815);
        }
        if (code == nameCode2)
        {
            return StringTable.GetLabel(-535565815);
        }
        if (code == nameCode3)
        {
            return StringTable.GetLabel(-535563761);
        }
        if (code == nameCode4)
        {
            return StringTable.GetLabel(-535563718);
        }
        if (code == nameCode5)
        {
            return StringTable.GetLabel(-535565642);
        }
        if (code == nameCode6)
        {
            return StringTable.GetLabel(-535563723);
        }
        if (code == nameCode7)
        {
            return StringTable.GetLabel(-535563744);
        }
        if (code == nameCode8)
        {
            return StringTable.GetLabel(-535563685);
        }
        if (code == nameCode9)
        {
            return StringTable.GetLabel(-535563690);
        }
        if (code == nameCode10)
        {
            return StringTable.GetLabel(-535608184);
        }
        return StringTable.GetLabel(-535563711);
    }

    /// <summary>
    /// Compares against the format codes in order and returns the matching label, or a separate
    /// fallback label when none matches.
    /// </summary>
    public static string DescribeFormatCode(int code)
    {
        if (code == formatCode1)
        {
            return StringTable.GetLabel(-535603233);
        }
        if (code == formatCode2)
        {
            return StringTable.GetLabel(-535565815);
        }
        if (code == formatCode3)
        {
            return StringTable.GetLabel(-535565794);
        }
        if (code == formatCode4)
        {
            return StringTable.GetLabel(-535563533);
        }
        if (code == formatCode5)
        {
            return StringTable.GetLabel(-535565604);
        }
        if (code == formatCode6)
        {
            return StringTable.GetLabel(-535565609);
        }
        if (code == formatCode7)
        {
            return StringTable.GetLabel(-535565630);
        }
        if (code == formatCode9)
        {
            return StringTable.GetLabel(-535565571);
        }
        if (code == formatCode10)
        {
            return StringTable.GetLabel(-535565592);
        }
        if (code == formatCode11)
        {
            return StringTable.GetLabel(-535565597);
        }
        if (code == formatCode12)
        {
            return StringTable.GetLabel(-535565663);
        }
        if (code == formatCode13)
        {
            return StringTable.GetLabel(-535563751);
        }
        if (code == formatCode14)
        {
            return StringTable.GetLabel(-535563756);
        }
        return StringTable.GetLabel(-535563660);
    }

    /// <summary>
    /// Compares the tag against the name codes in a fixed order. The first equal code picks the
    /// subclass, and that subclass's constructor receives the same four arguments.
    /// </summary>
    public static FormatRecord Create(int formatId, byte[] data, int offset, int length)
    {
        int tag = BinaryHelper.ReadTag(data, offset);
        if (tag == nameCode1)
        {
            return new TextRecord(formatId, data, offset, length);
        }
        if (tag == nameCode2)
        {
            return new DescriptionRecord(formatId, data, offset, length);
        }
        if (tag == nameCode5)
        {
            return new FixedPointRecord(formatId, data, offset, length);
        }
        if (tag == nameCode6)
        {
            return new MatrixRecord(formatId, data, offset, length);
        }
        if (tag == nameCode3)
        {
            return new Curve(formatId, data, offset, length);
        }
        if (tag == nameCode4)
        {
            return new NumericTable(formatId, data, offset, length);
        }
        if (tag == nameCode7)
        {
            return new ParametricRecord(formatId, data, offset, length);
        }
        if (tag == nameCode8)
        {
            return new LocalizedRecord(formatId, data, offset, length);
        }
        if (tag == nameCode9)
        {
            return new LutRecord(formatId, data, offset, length);
        }
        if (tag == nameCode10)
        {
            return new SignatureRecord(formatId, data, offset, length);
        }
        // An unknown tag throws ArgumentException whose message holds the tag's four bytes decoded
        // as UTF-8 and its decimal value.
        byte[] tagBytes = BitConverter.GetBytes(tag);
        throw new ArgumentException(
            StringTable.GetLabel(-535562852) +
            Encoding.UTF8.GetString(tagBytes, 0, tagBytes.Length) +
            StringTable.GetLabel(-535621360) +
            tag.ToString() +
            StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Joins the format label and the name label with a separator label between them.
    /// </summary>
    public override string ToString()
    {
        return DescribeFormatCode(this.formatId) + StringTable.GetLabel(-535622782) + DescribeNameCode(this.nameCode);
    }

    /// <summary>
    /// The UTF-8 bytes are reversed before BitConverter reads them, so on a little-endian machine
    /// the text's first byte lands in the highest byte: "abcd" gives 0x61626364. Text shorter than
    /// four bytes makes ToInt32 throw, and longer text uses only its last four bytes.
    /// </summary>
    private static int ToTag(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }
}
