/*
 * Parses the fixed 32-byte header of the 'post' table into fields. For formats that carry more
 * data after the header, it keeps that tail as a reference into the font file instead of parsing
 * it. Write emits the header and then copies the tail, so the written table equals the header plus
 * the original remainder. Other formats are written as the header only. Subsetting makes a shallow
 * clone that shares the same tail reference.
 */
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using System.Collections.Generic;

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal sealed class postTable : TrueTypeOpenFontTable
    {
        private int version;
        internal int italicAngle;
        internal short underlinePosition;
        internal short underlineThickness;
        internal uint isFixedPitch;
        private uint minMemType42;
        private uint maxMemType42;
        private uint minMemType1;
        private uint maxMemType1;
        /// <summary>
        /// Set only for formats 2.0, 2.5 and 4.0; null otherwise.
        /// </summary>
        private TrueTypeOpenFontFileTableData data;

        internal static TrueTypeOpenFontTable Create() => new postTable();

        public override uint TableTag => 0x706F7374; // 'post'

        protected override bool IsShareable => true;

        internal override void Read(TrueTypeOpenReader reader, uint length)
        {
            this.version = reader.ReadFixed();
            this.italicAngle = reader.ReadFixed();
            this.underlinePosition = reader.ReadFWORD();
            this.underlineThickness = reader.ReadFWORD();
            this.isFixedPitch = reader.ReadUInt32();
            this.minMemType42 = reader.ReadUInt32();
            this.maxMemType42 = reader.ReadUInt32();
            this.minMemType1 = reader.ReadUInt32();
            this.maxMemType1 = reader.ReadUInt32();

            // The version is a 16.16 fixed value, so 2.0 is 0x00020000 = 131072. reader.Offset is
            // 32 at this point, so the file-backed data starts right after the header and its
            // length is the table length minus 32.
            switch (this.version)
            {
                case 131072: // Format 2.0
                case 151552: // Format 2.5
                case 262144: // Format 4.0
                    this.data = new TrueTypeOpenFontFileTableData(this.Font.File, 0x706F7374, reader.Offset);
                    break;
            }
        }

        internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            // The header size. The tail's Write then adds its own length to writer.Length.
            // Example: a 1032-byte table returns 32 + 1000.
            writer.Length = 32;
            writer.WriteFixed(this.version);
            writer.WriteFixed(this.italicAngle);
            writer.WriteFWORD(this.underlinePosition);
            writer.WriteFWORD(this.underlineThickness);
            writer.WriteUInt32(this.isFixedPitch);
            writer.WriteUInt32(this.minMemType42);
            writer.WriteUInt32(this.maxMemType42);
            writer.WriteUInt32(this.minMemType1);
            writer.WriteUInt32(this.maxMemType1);
            this.data?.Write(writer, out _);

            checkSum = null;
            return writer.Length;
        }

        internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs) => (TrueTypeOpenFontTable)this.MemberwiseClone();

        internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
        {
        }
    }
}
