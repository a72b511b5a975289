/*
 * Abstract base for a box-structured binary file. A constructor takes raw bytes, either directly
 * or from a BoxSource, and Parse builds a BoxHeader and a BoxTable from them. Parse then checks
 * three header fields against codes fixed in the static constructor and throws
 * InvalidFileException if they don't match. BuildSampleEntry reads the parsed table, and WriteTo
 * writes the header and then the table. Static helpers read big-endian or selectable-order
 * integers, write little-endian byte arrays and render hex text; the readers do no bounds checks,
 * so an offset too near the end throws IndexOutOfRangeException.
 */
using System;
using System.Collections.Generic;

internal abstract class BoxBase
{
    /// <summary>
    /// Identifiers packed into ints by ToCode, so they compare directly with the header's int
    /// fields and the box table's keys; set once in the static constructor.
    /// </summary>
    public static readonly int BoxCode01, BoxCode02, BoxCode03, BoxCode04, BoxCode05, BoxCode06, BoxCode07, BoxCode08, BoxCode09, BoxCode10, BoxCode11, BoxCode12, BoxCode13, BoxCode14, BoxCode15, BoxCode16, BoxCode17;

    private static readonly string LineBreak;
    private BoxHeader header;
    private BoxTable boxTable;
    /// <summary>
    /// Holds the caller's array itself, not a copy.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Taken from the source's vjp; stays null when the byte-array constructor is used.
    /// </summary>
    private OptionMap options;

    /// <summary>
    /// Any call throws InvalidBoxException, so every instance must come through a constructor that
    /// parses bytes.
    /// </summary>
    private BoxBase() { throw new InvalidBoxException(StringResources.GetString(1104312398)); }

    /// <summary>
    /// Takes the option map and the byte data from the source and then parses, so an invalid header
    /// makes this constructor throw InvalidFileException.
    /// </summary>
    protected internal BoxBase(BoxSource source)
    {
        this.options = source.vjp;
        this.data = source.__na97f4eddcc0dd3fe56c555c0();
        this.Parse(this.data);
    }

    /// <summary>
    /// Parses the given buffer with no option map.
    /// </summary>
    protected BoxBase(byte[] buffer)
    {
        this.data = buffer;
        this.Parse(buffer);
    }

    /// <summary>
    /// Runs before any static member is used, so the BoxCode values are ready before Parse compares
    /// against them. Each resource string must give at least four UTF-8 bytes, or BitConverter in
    /// ToCode throws.
    /// </summary>
    static BoxBase()
    {
        LineBreak = Environment.NewLine;

        BoxCode01 = ToCode(StringResources.GetString(1104303146));
        BoxCode02 = ToCode(StringResources.GetString(1104312720));
        BoxCode03 = ToCode(StringResources.GetString(1104312709));
        BoxCode04 = ToCode(StringResources.GetString(1104312718));
        BoxCode05 = ToCode(StringResources.GetString(1104312755));
        BoxCode06 = ToCode(StringResources.GetString(1104312740));
        BoxCode07 = ToCode(StringResources.GetString(1104312745));
        BoxCode08 = ToCode(StringResources.GetString(1104312786));
        BoxCode09 = ToCode(StringResources.GetString(1104312775));
        BoxCode10 = ToCode(StringResources.GetString(1104312776));
        BoxCode11 = ToCode(StringResources.GetString(1104312829));
        BoxCode12 = ToCode(StringResources.GetString(1104312806));
        BoxCode13 = ToCode(StringResources.GetString(1104312811));
        BoxCode14 = ToCode(StringResources.GetString(1104312604));
        BoxCode15 = ToCode(StringResources.GetString(1104340440));
        BoxCode16 = ToCode(StringResources.GetString(1104312577));
        BoxCode17 = ToCode(StringResources.GetString(1104312586));
    }

    /// <summary>
    /// Each Get/Set pair reads or writes one int field of the parsed header; Parse sets header
    /// first, so these work on any constructed instance.
    /// </summary>
    private int GetField01() => this.header.acba;

    private void SetField01(int __value) => this.header.acba = __value;

    private int GetField02() => this.header.acbb;

    private void SetField02(int __value) => this.header.acbb = __value;

    private int GetField03() => this.header.acbc;

    private void SetField03(int __value) => this.header.acbc = __value;

    private int GetField04() => this.header.acbd;

    private void SetField04(int __value) => this.header.acbd = __value;

    private int GetField05() => this.header.acbe;

    private void SetField05(int __value) => this.header.acbe = __value;

    private int GetField06() => this.header.acbf;

    private void SetField06(int __value) => this.header.acbf = __value;

    private int GetField07() => this.header.acbg;

    private void SetField07(int __value) => this.header.acbg = __value;

    private int GetField08() => this.header.acbh;

    private void SetField08(int __value) => this.header.acbh = __value;

    private int GetField09() => this.header.acbi;

    private void SetField09(int __value) => this.header.acbi = __value;

    private int GetField10() => this.header.acbj;

    private void SetField10(int __value) => this.header.acbj = __value;

    private int GetField11() => this.header.acbk;

    private void SetField11(int __value) => this.header.acbk = __value;

    private int GetField12() => this.header.acbl;

    private void SetField12(int __value) => this.header.acbl = __value;

    private int GetField13() => this.header.acbm;

    private void SetField13(int __value) => this.header.acbm = __value;

    private int GetField14() => this.header.acbn;

    private void SetField14(int __value) => this.header.acbn = __value;

    private QuadByte GetQuadField() => this.header.acbp;

    private void SetQuadField(QuadByte __value) => this.header.acbp = __value;

    private void SetTripleField(Point2 __value) => this.header.acbr = __value;

    private void SetSixShortField(SixShort __value) => this.header.acbq = __value;

    public virtual BoxHeader GetHeader() { return this.header; }

    public virtual BoxTable GetBoxTable() { return this.boxTable; }

    /// <summary>
    /// Reads the first four bytes that FileSystemHelper.jro returns for id as one big-endian int,
    /// using ReadInt32.
    /// </summary>
    public static int ParseFourCc(string id) { return ReadInt32(FileSystemHelper.jro(id), 0); }

    /// <summary>
    /// Reads three big-endian ints at i, i + 4 and i + 8, so 12 bytes from i must exist.
    /// </summary>
    public static Point2 ReadTriple(byte[] b, int i)
    {
        int a0 = ReadInt32(b, i), a1 = ReadInt32(b, i + 4), a2 = ReadInt32(b, i + 8);
        return new Point2(a0, a1, a2);
    }

    public static QuadByte ReadQuad(byte[] b, int i)
    {
        byte a0 = b[i], a1 = b[i + 1], a2 = b[i + 2], a3 = b[i + 3];
        return new QuadByte(a0, a1, a2, a3);
    }

    /// <summary>
    /// Reads six big-endian shorts at two-byte steps, which needs 12 bytes from i.
    /// </summary>
    public static SixShort ReadSixShorts(byte[] b, int i)
    {
        short a0 = ReadInt16(b, i), a1 = ReadInt16(b, i + 2), a2 = ReadInt16(b, i + 4), 
            a3 = ReadInt16(b, i + 6), a4 = ReadInt16(b, i + 8), a5 = ReadInt16(b, i + 10);
        return new SixShort(a0, a1, a2, a3, a4, a5);
    }

    /// <summary>
    /// Copies length bytes starting at offset, in reverse order when revert is set, then turns them
    /// into a string through FileSystemHelper.jrr. With offset 2, length 3 and revert set, the copy
    /// reads b[4], b[3], b[2].
    /// </summary>
    public static string ReadAsciiString(byte[] b, int offset, int length, bool revert)
    {
        byte[] chars = new byte[length];
        int inc = revert ? -1 : 1;
        int i = revert ? offset + length - 1 : offset;
        for (int j = 0; j < length; j++) {
            chars[j] = b[i];
            i += inc;
        }
        return new string(FileSystemHelper.jrr(chars));
    }

    /// <summary>
    /// Bytes {0x12, 0x34} give 0x3412 when littleEndian is true and 0x1234 otherwise; the short
    /// cast keeps the sign, so a high byte of 0xFF gives a negative value.
    /// </summary>
    public static short ReadInt16Ordered(byte[] b, int i, bool littleEndian) => littleEndian 
        ? (short)((b[i] & 0xFF) | (b[i + 1] & 0xFF) << 8)
        : (short)((b[i] & 0xFF) << 8 | (b[i + 1] & 0xFF));

    /// <summary>
    /// Always big-endian: b[i] is the high byte.
    /// </summary>
    public static short ReadInt16(byte[] b, int i) => (short)((b[i] & 0xFF) << 8 | (b[i + 1] & 0xFF));

    public static byte[] GetBytes32(int a) => GetBytes32(a, new byte[4]);
    /// <summary>
    /// Writes the least significant byte first into b and allocates four bytes when b is null, so
    /// 0x01020304 becomes {04, 03, 02, 01}. This is the reverse of the order ReadInt32 reads, and b
    /// must have at least four slots.
    /// </summary>
    public static byte[] GetBytes32(int a, byte[] b)
    {
        if (b == null) {
            b = new byte[4];
        }

        for (int i = 0; i < 4; ++i) {
            b[i] = (byte)a;
            a >>= 8;
        }

        return b;
    }

    public static byte[] GetBytes64(long a) => GetBytes64(a, new byte[8]);
    /// <summary>
    /// Same layout as GetBytes32 over eight bytes, lowest byte first.
    /// </summary>
    public static byte[] GetBytes64(long a, byte[] b)
    {
        if (b == null) {
            b = new byte[8];
        }

        for (int i = 0; i < 8; ++i) {
            b[i] = (byte)a;
            a >>= 8;
        }

        return b;
    }

    /// <summary>
    /// Builds the int from two 16-bit halves, each masked with 0xFFFF so a negative half cannot
    /// spread sign bits into the other. Bytes {01, 02, 03, 04} give 0x04030201 when little-endian
    /// and 0x01020304 otherwise.
    /// </summary>
    public static int ReadInt32Ordered(byte[] b, int i, bool littleEndian)
    {
        int a0 = ReadInt16Ordered(b, i, littleEndian) & 0xFFFF, a1 = ReadInt16Ordered(b, i + 2, littleEndian) & 0xFFFF;
        return littleEndian ? (a1 << 16) | a0 : (a0 << 16) | a1;
    }

    /// <summary>
    /// Big-endian over four bytes; the masks stop sign extension, so {00, 01, 80, 00} gives
    /// 0x00018000 and not a negative value.
    /// </summary>
    public static int ReadInt32(byte[] b, int i)
    {
        int a0 = ReadInt16(b, i) & 0xFFFF, a1 = ReadInt16(b, i + 2) & 0xFFFF;
        return (a0 << 16) | a1;
    }

    /// <summary>
    /// Reads two big-endian ints and masks each to 32 unsigned bits before the high one is shifted
    /// up.
    /// </summary>
    public static long ReadInt64(byte[] b, int i)
    {
        long a0 = ReadInt32(b, i) & 0xFFFFFFFFL, a1 = ReadInt32(b, i + 4) & 0xFFFFFFFFL;
        return (a0 << 32) | a1;
    }

    /// <summary>
    /// The header is built first because the GetField calls below read it; the table is built from
    /// the same whole buffer.
    /// </summary>
    private void Parse(byte[] buffer)
    {
        this.header = new BoxHeader(buffer);
        this.boxTable = BoxTable.gvg(buffer);
        // BoxCode04 still passes the check below; it only logs a diagnostic message first.
        if (this.GetField03() == BoxCode04) {
            string message = StringResources.GetString(1104312639);
            Diagnostics2.fit().__ne196d1dfff048dbf9a75b959(2, message);
        }
        // Accepts the buffer only when field 06 equals BoxCode01, field 05 equals BoxCode07 and
        // field 03 is BoxCode03 or BoxCode04; any other combination throws, so the constructor
        // fails.
        if (this.GetField06() != BoxCode01 || (this.GetField03() != BoxCode03 && this.GetField03() != BoxCode04) || this.GetField05() != BoxCode07) {
            throw new InvalidFileException();
        }
    }

    /// <summary>
    /// Puts header and box table on separate lines, wraps them through BoxSource.vjx and closes
    /// with ']'.
    /// </summary>
    public override string ToString()
    {
        var sb = new System.Text.StringBuilder(StringResources.GetString(1104311888));
        var infoBuilder = new System.Text.StringBuilder();
        infoBuilder.Append(LineBreak).Append(this.header);
        infoBuilder.Append(LineBreak).Append(LineBreak).Append(this.boxTable);
        sb.Append(BoxSource.vjx(StringResources.GetString(1104307869), infoBuilder));
        return sb.Append(']').ToString();
    }

    /// <summary>
    /// Prepends a resource prefix for values under 16, then keeps at most the last two characters;
    /// 0xAB gives "ab".
    /// </summary>
    public static string FormatHex(byte v)
    {
        string data = (v >= 0 && v < 16 ? StringResources.GetString(1104299561) : string.Empty) + Convert.ToString((int)v, 16);
        if (data.Length > 2) {
            data = data.Substring(data.Length - 2);
        }
        return data;
    }
    /// <summary>
    /// Chooses a prefix by magnitude, then keeps the last four characters. A negative value becomes
    /// an eight-digit int string after the cast, so -1 gives "ffffffff", trimmed to "ffff".
    /// </summary>
    public static string FormatHex(short v)
    {
        string data;
        if (v >= 0 && v < 0x10) {
            data = StringResources.GetString(1104311885) + Convert.ToString((int)v, 16);
        } else if (v >= 0 && v < 0x100) {
            data = StringResources.GetString(1104311927) + Convert.ToString((int)v, 16);
        } else if (v >= 0 && v < 0x1000) {
            data = StringResources.GetString(1104299561) + Convert.ToString((int)v, 16);
        } else {
            data = Convert.ToString((int)v, 16) ?? string.Empty;
        }
        if (data.Length > 4) {
            data = data.Substring(data.Length - 4);
        }
        return data;
    }
    /// <summary>
    /// Same scheme as the short overload with seven magnitude bands; a negative value already gives
    /// eight hex digits and passes the final trim unchanged.
    /// </summary>
    public static string FormatHex(int v)
    {
        string data;
        if (v >= 0 && v < 0x10) {
            data = StringResources.GetString(1104311934) + Convert.ToString(v, 16);
        } else if (v >= 0 && v < 0x100) {
            data = StringResources.GetString(1104311916) + Convert.ToString(v, 16);
        } else if (v >= 0 && v < 0x1000) {
            data = StringResources.GetString(1104312211) + Convert.ToString(v, 16);
        } else if (v >= 0 && v < 0x10000) {
            data = StringResources.GetString(1104312199) + Convert.ToString(v, 16);
        } else if (v >= 0 && v < 0x100000) {
            data = StringResources.GetString(1104311885) + Convert.ToString(v, 16);
        } else if (v >= 0 && v < 0x1000000) {
            data = StringResources.GetString(1104311927) + Convert.ToString(v, 16);
        } else if (v >= 0 && v < 0x10000000) {
            data = StringResources.GetString(1104299561) + Convert.ToString(v, 16);
        } else {
            data = Convert.ToString(v, 16) ?? string.Empty;
        }
        if (data.Length > 8) {
            data = data.Substring(data.Length - 8);
        }
        return data;
    }

    /// <summary>
    /// Renders one line per 16 bytes: an eight-slot offset field, the hex bytes and then a text
    /// column. The first loop writes the full rows, and one more row is always added for the rest.
    /// So 20 bytes give rows at offsets 0 and 10, and an empty array still gives one row of filler.
    /// </summary>
    public static string FormatHexDump(byte[] bytes)
    {
        var sb = new System.Text.StringBuilder();
        System.Text.StringBuilder tmp, strbuilder = null;
        int i, j;
        byte temp;
        System.Text.StringBuilder byteBuilder;
        int numline, startpos, cols = 16;
        int count = bytes.Length / cols;
        int rest = bytes.Length % cols;
        byte[] tmpbyte = new byte[8];
        for (i = 0, j = 0; i < count; i++) {
            tmp = new System.Text.StringBuilder();
            strbuilder = new System.Text.StringBuilder();
            for (int k = 0; k < 8; k++) {
                tmpbyte[k] = 0;
            }
            // The ASCII bytes of the hex offset are right-aligned into tmpbyte; the unused leading
            // slots stay zero.
            byte[] sBytes = System.Text.Encoding.UTF8.GetBytes(Convert.ToString(i * 16, 16));
            numline = 0;
            startpos = tmpbyte.Length - sBytes.Length;
            for (; numline < sBytes.Length; numline++) {
                tmpbyte[startpos] = sBytes[numline];
                startpos++;
            }
            byteBuilder = new System.Text.StringBuilder(new string(FileSystemHelper.jrr(tmpbyte)));
            for (numline = 0; numline < cols; numline++) {
                temp = bytes[j++];
                // j has already been incremented, so the separator follows every second byte of
                // the row.
                tmp.Append(FormatHex(temp)).Append(j % 2 == 0 ? StringResources.GetString(1104334584) : string.Empty);
                // Only letters, '$' and '_' appear as themselves in the text column; anything
                // else, digits and spaces included, shows as '.'.
                if (char.IsLetter((char)temp) || ((char)temp).CompareTo('$') == 0 || ((char)temp).CompareTo('_') == 0) {
                    strbuilder.Append((char)temp);
                } else {
                    strbuilder.Append('.');
                }
            }
            sb.Append(byteBuilder).Append(StringResources.GetString(1104312200)).Append(tmp).Append(StringResources.GetString(1104312253)).Append(strbuilder).Append(LineBreak);
        }
        // Tail row: i now equals count, so its offset comes right after the last full row.
        tmp = new System.Text.StringBuilder();
        strbuilder = new System.Text.StringBuilder();
        for (int k = 0; k < 8; k++) {
            tmpbyte[k] = 0;
        }
        byte[] bytes1 = System.Text.Encoding.UTF8.GetBytes(Convert.ToString(i * 16, 16));
        startpos = 0;
        int num = tmpbyte.Length - bytes1.Length;
        for (; startpos < bytes1.Length; startpos++) {
            tmpbyte[num] = bytes1[startpos];
            num++;
        }
        byteBuilder = new System.Text.StringBuilder(System.Text.Encoding.UTF8.GetString(tmpbyte, 0, tmpbyte.Length));
        for (numline = 0; numline < rest; numline++) {
            temp = bytes[j++];
            tmp.Append(FormatHex(temp)).Append(j % 2 == 0 ? StringResources.GetString(1104334584) : string.Empty);
            if (char.IsLetter((char)temp) || ((char)temp).CompareTo('$') == 0 || ((char)temp).CompareTo('_') == 0) {
                strbuilder.Append((char)temp);
            } else {
                strbuilder.Append('.');
            }
        }
        // Pads the hex column for the positions the tail row lacks, so its text column lines up
        // with the full rows.
        for (numline = rest; numline < 16; numline++) {
            tmp.Append(StringResources.GetString(1104307869)).Append(numline % 2 == 0 ? StringResources.GetString(1104334584) : string.Empty);
        }

        sb.Append(byteBuilder).Append(StringResources.GetString(1104312200)).Append(tmp).Append(StringResources.GetString(1104312253)).Append(strbuilder).Append(LineBreak);

        return sb.ToString();
    }

    /// <summary>
    /// Prefers a single descriptor under BoxCode08. Otherwise it needs the BoxCode12 entry and
    /// builds from three descriptors plus three Descriptor2 values. With neither, it throws
    /// InvalidFileException.
    /// </summary>
    public virtual SampleEntry BuildSampleEntry()
    {
        BaseRecord record;

        if (this.boxTable.TryGetValue(BoxCode08, out record)) {
            return SampleEntry.kpp((DescriptorBox)record);
        }

        // Each lookup is cast directly, so an entry of another type throws InvalidCastException.
        if ((DescriptorBox)this.boxTable[BoxCode12] != null) {
            DescriptorBox red = (DescriptorBox)this.boxTable[BoxCode12];
            DescriptorBox green = (DescriptorBox)this.boxTable[BoxCode13];
            DescriptorBox blue = (DescriptorBox)this.boxTable[BoxCode14];
            Descriptor2 redMinValue = (Descriptor2)this.boxTable[BoxCode09];
            Descriptor2 greenMinValue = (Descriptor2)this.boxTable[BoxCode10];
            Descriptor2 blueMinValue = (Descriptor2)this.boxTable[BoxCode11];

            return SampleEntry.kpp(red, green, blue, redMinValue, greenMinValue, blueMinValue);
        }

        throw new InvalidFileException(StringResources.GetString(1104312231));
    }

    /// <summary>
    /// Writes the header before the box table, the same order in which Parse builds them.
    /// </summary>
    public virtual void WriteTo(System.IO.Stream a)
    {
        GetHeader().__nab2e9b9d187eca79d2be7125(a);
        GetBoxTable().__nab2e9b9d187eca79d2be7125(a);
    }

    /// <summary>
    /// Reverses the UTF-8 bytes and reads the first four with BitConverter. On a little-endian
    /// machine this puts the first character in the high byte, matching ReadInt32 on the unreversed
    /// bytes. For a longer id only its last four bytes count.
    /// </summary>
    private static int ToCode(string id)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(id);
        Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// Static lookup from int codes to resource strings; the data lives in the static entries
    /// field, not in the dictionary this class inherits.
    /// </summary>
    private sealed class BoxNameTable : Dictionary<int, string>
    {
        private static Dictionary<int, string> entries;

        static BoxNameTable()
        {
            entries = new Dictionary<int, string>();
            AddEntry(1651532643, StringResources.GetString(1104306323));
            AddEntry(1919251299, StringResources.GetString(1104306358));
            AddEntry(1667523942, StringResources.GetString(1104306389));
            AddEntry(1668246642, StringResources.GetString(1104306376));
            AddEntry(1668112752, StringResources.GetString(1104306409));
            AddEntry(1785737827, StringResources.GetString(1104306189));
            AddEntry(1919251300, StringResources.GetString(1104306221));
            AddEntry(1718909296, StringResources.GetString(1104306248));
            AddEntry(1768449138, StringResources.GetString(1104306276));
            AddEntry(1685074537, StringResources.GetString(1104306589));
            AddEntry(1785737832, StringResources.GetString(1104306621));
            AddEntry(1783636000, StringResources.GetString(1104306600));
            AddEntry(1885564018, StringResources.GetString(1104306624));
            AddEntry(1919251232, StringResources.GetString(1104306674));
            AddEntry(1970433056, StringResources.GetString(1104306665));
            AddEntry(1970628964, StringResources.GetString(1104306463));
            AddEntry(1969843814, StringResources.GetString(1104306444));
            AddEntry(1969451892, StringResources.GetString(1104306488));
            AddEntry(2020437024, StringResources.GetString(1104306516));
        }

        /// <summary>
        /// Uses the indexer, so a repeated key replaces the earlier name instead of throwing.
        /// </summary>
        public static void AddEntry(int key, string value)
        {
            entries[key] = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException for any code that was never added.
        /// </summary>
        public static string Lookup(int key)
        {
            return entries[key];
        }

        /// <summary>
        /// Codes 1 and 2 each have their own text; every other code, 0 and negatives included, gets
        /// the default.
        /// </summary>
        public static string GetStatusText(int code)
        {
            switch (code) {
                case 1: return StringResources.GetString(1104312329);
                case 2: return StringResources.GetString(1104312554);
                default: return StringResources.GetString(1104312364);
            }
        }
    }
}
