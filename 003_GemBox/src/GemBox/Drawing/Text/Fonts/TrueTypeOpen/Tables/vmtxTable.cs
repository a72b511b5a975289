/*
 * Parses the 'vmtx' table into per-glyph advance heights and top side bearings and writes them
 * back in the same layout. Read sizes its arrays from numOfLongVerMetrics in 'vhea' and numGlyphs
 * in 'maxp'. That is why both tags are listed as dependencies: those tables must be loaded before
 * this one. Write recomputes the byte length from the array sizes.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal sealed class vmtxTable : TrueTypeOpenFontTable
    {
        internal TrueTypeOpenGlyphAdvancesProvider advanceHeight;
        internal TrueTypeOpenGlyphBearingsProvider topSideBearing;

        internal static TrueTypeOpenFontTable Create() => new vmtxTable();

        public override uint TableTag => 0x766D7478; // 'vmtx'

        protected override bool IsShareable => true;

        public override IEnumerable<uint> Dependencies
        {
            get
            {
                yield return 0x76686561; // 'vhea'
                yield return 0x6D617870; // 'maxp'
            }
        }

        internal override void Read(TrueTypeOpenReader reader, uint length)
        {
            var advanceHeight = new ushort[this.Font.GetTable<vheaTable>(KnownTableTag.vhea).numOfLongVerMetrics];
            // The bearing array is never shorter than the advance array, so the pair loop below
            // stays in bounds even when numGlyphs is smaller than numOfLongVerMetrics.
            var topSideBearing = new short[Math.Max((int)this.Font.GetTable<maxpTable>(KnownTableTag.maxp).numGlyphs, advanceHeight.Length)];
            for (int i = 0; i < advanceHeight.Length; i++)
            {
                advanceHeight[i] = reader.ReadUInt16();
                topSideBearing[i] = reader.ReadInt16();
            }

            // Glyphs after the last full pair store only a bearing. Example: 3 long metrics and 5
            // glyphs read 3 pairs (12 bytes), then 2 bearings (4 bytes).
            for (int i = advanceHeight.Length; i < topSideBearing.Length; i++)
                topSideBearing[i] = reader.ReadInt16();

            this.advanceHeight = new TrueTypeOpenGlyphAdvancesProvider(advanceHeight);
            this.topSideBearing = new TrueTypeOpenGlyphBearingsProvider(topSideBearing);
        }

        internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            var advanceHeights = this.advanceHeight.items;
            var topSideBearings = this.topSideBearing.items;

            // Four bytes per pair plus two per extra bearing. Example: 3 pairs and 5 bearings give
            // 12 + 4 = 16 bytes.
            writer.Length = (uint)((advanceHeights.Length << 2) +
                ((topSideBearings.Length - advanceHeights.Length) << 1));

            for (int i = 0; i < advanceHeights.Length; i++)
            {
                writer.WriteUInt16(advanceHeights[i]);
                writer.WriteInt16(topSideBearings[i]);
            }

            for (int i = advanceHeights.Length; i < topSideBearings.Length; i++)
                writer.WriteInt16(topSideBearings[i]);

            checkSum = null;
            return writer.Length;
        }

        /// <summary>
        /// Makes a shallow copy that shares the same providers; Subset changes nothing.
        /// </summary>
        internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs) => (TrueTypeOpenFontTable)this.MemberwiseClone();

        internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
        {
        }
    }
}
