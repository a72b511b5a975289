/*
 * Parses and rewrites the 'OS/2' table, whose layout grows with its version number. Read and Write
 * walk the same field sequence and apply the same version tests, so a table read here is written
 * back with the same set of fields. A version 0 table may stop after its first 68 bytes;
 * version0Short records this so Write can reproduce the short form. Charset maps the code-page bit
 * ranges to a charset byte through charsetMap. Panose unpacks the packed classification bytes.
 * Subsetting keeps the table exactly as read.
 */
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal sealed class OS2Table : TrueTypeOpenFontTable
    {
        /// <summary>
        /// Maps a charset byte (the key) to the code-page bit it tests (the value). Bits 0-31 are
        /// in ulCodePageRange1 and bits 32-63 are in ulCodePageRange2, so the value 49 means bit 17
        /// of ulCodePageRange2.
        /// </summary>
        private static readonly Dictionary<byte, int> charsetMap = new Dictionary<byte, int>
        {
            [77] = 29,  // macintosh
            [162] = 4,  // turkish - iso8859-9
            [222] = 16, // thai - windows-874
            [163] = 8,  // vietnamese - windows-1258
            [0] = 0,    // western - windows-1252
            [2] = 31,   // symbol
            [204] = 49, // russian - windows-1251
            [186] = 7,  // baltic - iso8859-13
            [177] = 5,  // hebrew - windows-1255
            [161] = 3,  // greek - windows-1253
            [178] = 6,  // arabic - windows-1256
            [255] = 30, // oem
            [238] = 1,  // easteuropean - windows-1250
            [134] = 18, // simplified chinese - gb2312
            [136] = 20, // traditional chinese - big5
            [130] = 21, // johab - ks-c-5601-1992
            [129] = 19, // hangul - ks-c-5601-1987
            [128] = 17, // japanese - shift_jis
        };

        /// <summary>
        /// True only for a version 0 table that ended right after usLastCharIndex. Write then omits
        /// the typographic metrics block.
        /// </summary>
        private bool version0Short;

        internal ushort version;
        internal short xAvgCharWidth;
        internal ushort usWeightClass;
        internal ushort usWidthClass;
        internal ushort fsType;
        private short ySubscriptXSize;
        private short ySubscriptYSize;
        private short ySubscriptXOffset;
        private short ySubscriptYOffset;
        private short ySuperscriptXSize;
        private short ySuperscriptYSize;
        private short ySuperscriptXOffset;
        private short ySuperscriptYOffset;
        internal short yStrikeoutSize;
        internal short yStrikeoutPosition;
        private short sFamilyClass;
        /// <summary>
        /// The ten PANOSE bytes are stored as one byte plus three 24-bit groups, read and written
        /// in that form and split apart in Panose.
        /// </summary>
        private byte panose1;
        private int panose2;
        private int panose3;
        private int panose4;
        private uint ulUnicodeRange1;
        private uint ulUnicodeRange2;
        private uint ulUnicodeRange3;
        private uint ulUnicodeRange4;
        private uint achVendID;
        internal ushort fsSelection;
        private ushort usFirstCharIndex;
        private ushort usLastCharIndex;
        internal short sTypoAscender;
        internal short sTypoDescender;
        internal short sTypoLineGap;
        internal ushort usWinAscent;
        internal ushort usWinDescent;
        internal uint ulCodePageRange1;
        private uint ulCodePageRange2;
        internal short sxHeight;
        internal short sCapHeight;
        private ushort usDefaultChar;
        private ushort usBreakChar;
        private ushort usMaxContext;
        private ushort usLowerOpticalPointSize;
        private ushort usUpperOpticalPointSize;

        internal static TrueTypeOpenFontTable Create() => new OS2Table();

        public override uint TableTag => 0x4F532F32; // 'OS/2'

        protected override bool IsShareable => true;

        /// <summary>
        /// Each 24-bit group yields its high, middle and low byte in that order. Example: panose2 =
        /// 0x020B06 gives 2, 11 and 6.
        /// </summary>
        public Panose1 Panose => new Panose1(this.panose1, (byte)(this.panose2 >> 16), (byte)(this.panose2 >> 8), (byte)this.panose2, (byte)(this.panose3 >> 16), (byte)(this.panose3 >> 8), (byte)this.panose3, (byte)(this.panose4 >> 16), (byte)(this.panose4 >> 8), (byte)this.panose4);

        /// <summary>
        /// Starts at 0 and overwrites the result for every map entry whose bit is set. With several
        /// bits set, the entry enumerated last wins, so the answer depends on the dictionary's
        /// enumeration order. Example: ulCodePageRange1 = 0x2 sets only bit 1, which matches key
        /// 238. With no matching bit the result stays 0, the same value the map gives for bit 0.
        /// </summary>
        public byte Charset
        {
            get
            {
                byte charset = 0;

                foreach (var pair in charsetMap)
                {
                    if (pair.Value < 32)
                    {
                        if ((this.ulCodePageRange1 & (1 << pair.Value)) != 0)
                            charset = pair.Key;
                    }
                    else
                    {
                        if ((this.ulCodePageRange2 & (1 << (pair.Value - 32))) != 0)
                            charset = pair.Key;
                    }
                }

                return charset;
            }
        }

        internal override void Read(TrueTypeOpenReader reader, uint length)
        {
            this.version = reader.ReadUInt16();
            this.xAvgCharWidth = reader.ReadInt16();
            this.usWeightClass = reader.ReadUInt16();
            this.usWidthClass = reader.ReadUInt16();
            this.fsType = reader.ReadUInt16();
            this.ySubscriptXSize = reader.ReadInt16();
            this.ySubscriptYSize = reader.ReadInt16();
            this.ySubscriptXOffset = reader.ReadInt16();
            this.ySubscriptYOffset = reader.ReadInt16();
            this.ySuperscriptXSize = reader.ReadInt16();
            this.ySuperscriptYSize = reader.ReadInt16();
            this.ySuperscriptXOffset = reader.ReadInt16();
            this.ySuperscriptYOffset = reader.ReadInt16();
            this.yStrikeoutSize = reader.ReadInt16();
            this.yStrikeoutPosition = reader.ReadInt16();
            this.sFamilyClass = reader.ReadInt16();
            this.panose1 = reader.ReadUInt8();
            this.panose2 = reader.ReadUInt24();
            this.panose3 = reader.ReadUInt24();
            this.panose4 = reader.ReadUInt24();
            this.ulUnicodeRange1 = reader.ReadUInt32();
            this.ulUnicodeRange2 = reader.ReadUInt32();
            this.ulUnicodeRange3 = reader.ReadUInt32();
            this.ulUnicodeRange4 = reader.ReadUInt32();
            this.achVendID = reader.ReadUInt32();
            this.fsSelection = reader.ReadUInt16();
            this.usFirstCharIndex = reader.ReadUInt16();
            this.usLastCharIndex = reader.ReadUInt16();
            // The fixed part read so far is 68 bytes. Versions above 0 always continue. Version 0
            // continues only if the table length leaves room; otherwise the table is flagged as
            // short.
            if (this.version > 0 || (this.version == 0 && reader.Offset < length))
            {
                this.sTypoAscender = reader.ReadInt16();
                this.sTypoDescender = reader.ReadInt16();
                this.sTypoLineGap = reader.ReadInt16();
                this.usWinAscent = reader.ReadUInt16();
                this.usWinDescent = reader.ReadUInt16();
                // Version 1 adds the two code-page ranges, versions above 1 add five more fields,
                // and versions above 4 add the two optical sizes. Fields that belong to higher
                // versions keep their default of zero.
                if (this.version > 0)
                {
                    this.ulCodePageRange1 = reader.ReadUInt32();
                    this.ulCodePageRange2 = reader.ReadUInt32();
                    if (this.version > 1)
                    {
                        this.sxHeight = reader.ReadInt16();
                        this.sCapHeight = reader.ReadInt16();
                        this.usDefaultChar = reader.ReadUInt16();
                        this.usBreakChar = reader.ReadUInt16();
                        this.usMaxContext = reader.ReadUInt16();

                        if (this.version > 4)
                        {
                            this.usLowerOpticalPointSize = reader.ReadUInt16();
                            this.usUpperOpticalPointSize = reader.ReadUInt16();
                        }
                    }
                }
            }
            else
                this.version0Short = true;
        }

        internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            // Starts from the 68-byte fixed part and adds each block's size before writing it, so
            // the returned length matches the bytes written. Example: version 4 gives 68 + 10 + 8
            // + 10 = 96, and version 5 gives 100.
            writer.Length = 68;
            writer.WriteUInt16(this.version);
            writer.WriteInt16(this.xAvgCharWidth);
            writer.WriteUInt16(this.usWeightClass);
            writer.WriteUInt16(this.usWidthClass);
            writer.WriteUInt16(this.fsType);
            writer.WriteInt16(this.ySubscriptXSize);
            writer.WriteInt16(this.ySubscriptYSize);
            writer.WriteInt16(this.ySubscriptXOffset);
            writer.WriteInt16(this.ySubscriptYOffset);
            writer.WriteInt16(this.ySuperscriptXSize);
            writer.WriteInt16(this.ySuperscriptYSize);
            writer.WriteInt16(this.ySuperscriptXOffset);
            writer.WriteInt16(this.ySuperscriptYOffset);
            writer.WriteInt16(this.yStrikeoutSize);
            writer.WriteInt16(this.yStrikeoutPosition);
            writer.WriteInt16(this.sFamilyClass);
            writer.WriteUInt8(this.panose1);
            writer.WriteUInt24(this.panose2);
            writer.WriteUInt24(this.panose3);
            writer.WriteUInt24(this.panose4);
            writer.WriteUInt32(this.ulUnicodeRange1);
            writer.WriteUInt32(this.ulUnicodeRange2);
            writer.WriteUInt32(this.ulUnicodeRange3);
            writer.WriteUInt32(this.ulUnicodeRange4);
            writer.WriteUInt32(this.achVendID);
            writer.WriteUInt16(this.fsSelection);
            writer.WriteUInt16(this.usFirstCharIndex);
            writer.WriteUInt16(this.usLastCharIndex);
            // A version 0 table that was not short when read still gets the typographic block,
            // matching what Read consumed.
            if (this.version > 0 || !this.version0Short)
            {
                writer.Length += 10;
                writer.WriteInt16(this.sTypoAscender);
                writer.WriteInt16(this.sTypoDescender);
                writer.WriteInt16(this.sTypoLineGap);
                writer.WriteUInt16(this.usWinAscent);
                writer.WriteUInt16(this.usWinDescent);
                if (this.version > 0)
                {
                    writer.Length += 8;
                    writer.WriteUInt32(this.ulCodePageRange1);
                    writer.WriteUInt32(this.ulCodePageRange2);
                    if (this.version > 1)
                    {
                        writer.Length += 10;
                        writer.WriteInt16(this.sxHeight);
                        writer.WriteInt16(this.sCapHeight);
                        writer.WriteUInt16(this.usDefaultChar);
                        writer.WriteUInt16(this.usBreakChar);
                        writer.WriteUInt16(this.usMaxContext);

                        if (this.version > 4)
                        {
                            writer.Length += 4;
                            writer.WriteUInt16(this.usLowerOpticalPointSize);
                            writer.WriteUInt16(this.usUpperOpticalPointSize);
                        }
                    }
                }
            }

            // No checksum is computed here, so it is returned as null.
            checkSum = null;
            return writer.Length;
        }

        /// <summary>
        /// Makes a shallow copy in which every field, including the character index range and the
        /// Unicode bits, stays as read; Subset leaves it unchanged.
        /// </summary>
        internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs) => (TrueTypeOpenFontTable)this.MemberwiseClone();

        internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
        {
        }
    }
}
