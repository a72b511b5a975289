/*
 * Parses and rewrites the 36-byte 'vhea' table field by field. Read keeps every value except four
 * reserved 16-bit words, which are skipped and written back as zero. numOfLongVerMetrics is
 * exposed so vmtxTable can size its arrays. Write returns the fixed length 36, whatever length was
 * passed to Read.
 */
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal sealed class vheaTable : TrueTypeOpenFontTable
    {
        private int version;
        private short vertTypoAscender;
        private short vertTypoDescender;
        private short vertTypoLineGap;
        private short advanceHeightMax;
        private short minTopSideBearing;
        private short minBottomSideBearing;
        private short yMaxExtent;
        private short caretSlopeRise;
        private short caretSlopeRun;
        private short caretOffset;
        private short metricDataFormat;

        /// <summary>
        /// The count of full advance/bearing pairs in 'vmtx'. vmtxTable.Read allocates its advance
        /// array with this size.
        /// </summary>
        internal ushort numOfLongVerMetrics;

        internal static TrueTypeOpenFontTable Create() => new vheaTable();

        public override uint TableTag => 0x76686561; // 'vhea'

        protected override bool IsShareable => true;

        internal override void Read(TrueTypeOpenReader reader, uint length)
        {
            this.version = reader.ReadFixed();
            this.vertTypoAscender = reader.ReadInt16();
            this.vertTypoDescender = reader.ReadInt16();
            this.vertTypoLineGap = reader.ReadInt16();
            this.advanceHeightMax = reader.ReadInt16();
            this.minTopSideBearing = reader.ReadInt16();
            this.minBottomSideBearing = reader.ReadInt16();
            this.yMaxExtent = reader.ReadInt16();
            this.caretSlopeRise = reader.ReadInt16();
            this.caretSlopeRun = reader.ReadInt16();
            this.caretOffset = reader.ReadInt16();
            // Consumes and discards four reserved 16-bit words, so the reader stays aligned with
            // metricDataFormat.
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt16();
            this.metricDataFormat = reader.ReadInt16();
            this.numOfLongVerMetrics = reader.ReadUInt16();
            // A version read as 0x00010001 is replaced by 0x00011000, so Write emits 0x00011000
            // for it. Every other version is kept as read.
            if (this.version == 0x00010001)
                this.version = 0x00011000;
        }

        internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            // A 4-byte version plus sixteen 2-byte fields: 4 + 32 = 36.
            writer.Length = 36;
            writer.WriteFixed(this.version);
            writer.WriteInt16(this.vertTypoAscender);
            writer.WriteInt16(this.vertTypoDescender);
            writer.WriteInt16(this.vertTypoLineGap);
            writer.WriteInt16(this.advanceHeightMax);
            writer.WriteInt16(this.minTopSideBearing);
            writer.WriteInt16(this.minBottomSideBearing);
            writer.WriteInt16(this.yMaxExtent);
            writer.WriteInt16(this.caretSlopeRise);
            writer.WriteInt16(this.caretSlopeRun);
            writer.WriteInt16(this.caretOffset);
            writer.WriteInt16(0);
            writer.WriteInt16(0);
            writer.WriteInt16(0);
            writer.WriteInt16(0);
            writer.WriteInt16(this.metricDataFormat);
            writer.WriteUInt16(this.numOfLongVerMetrics);

            checkSum = null;
            return writer.Length;
        }

        /// <summary>
        /// Makes a shallow copy that keeps numOfLongVerMetrics and all metrics as read; Subset
        /// changes nothing.
        /// </summary>
        internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs) => (TrueTypeOpenFontTable)this.MemberwiseClone();

        internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
        {
        }
    }
}
