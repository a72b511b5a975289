/*
 * Holds the fixed header at the start of a TrueType/OpenType font: the version tag, the table
 * count and three values that help with binary search. Read expects the caller to have already
 * consumed the version and the table count. It reads only the remaining three 16-bit values. Write
 * emits all five fields in file order, so reading a header and writing it back reproduces the same
 * bytes. CalculateSearchRange computes searchRange and entrySelector from a table count rather
 * than taking them from a file.
 */
using System.Runtime.CompilerServices;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO
{
    internal readonly struct OffsetTable
    {
        internal readonly uint sfntVersion;      // 0x00010000 or 0x4F54544F ('OTTO').
        internal readonly ushort numTables;      // Number of tables.
        internal readonly ushort searchRange;    // (Maximum power of 2 <= numTables) x 16.
        internal readonly ushort entrySelector;  // Log2(maximum power of 2 <= numTables).
        internal readonly ushort rangeShift;     // NumTables x 16-searchRange.

        private OffsetTable(uint sfntVersion, ushort numTables, ushort searchRange, ushort entrySelector, ushort rangeShift)
        {
            this.sfntVersion = sfntVersion;
            this.numTables = numTables;
            this.searchRange = searchRange;
            this.entrySelector = entrySelector;
            this.rangeShift = rangeShift;
        }

        /// <summary>
        /// The caller has already read sfntVersion and numTables to decide the file type, so the
        /// reader must be positioned at searchRange.
        /// </summary>
        internal static OffsetTable Read(uint sfntVersion, ushort numTables, TrueTypeOpenReader reader) =>
            new OffsetTable(sfntVersion, numTables, reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());

        /// <summary>
        /// Writes 12 bytes, one 32-bit value followed by four 16-bit values, in the same order as
        /// the file header.
        /// </summary>
        internal void Write(TrueTypeOpenWriter writer)
        {
            writer.WriteUInt32(this.sfntVersion);
            writer.WriteUInt16(this.numTables);
            writer.WriteUInt16(this.searchRange);
            writer.WriteUInt16(this.entrySelector);
            writer.WriteUInt16(this.rangeShift);
        }

        public override string ToString() => string.Format(null, "sfntVersion = {0}, numTables = {1}, searchRange = {2}, entrySelector = {3}, rangeShift = {4}",
            (FontFileTag)this.sfntVersion, this.numTables, this.searchRange, this.entrySelector, this.rangeShift);

        /// <summary>
        /// Scans powers of two from the top down and stops at the first one not above numTables.
        /// Example: numTables 11 first matches power 8 at i = 3, which gives searchRange 128 and
        /// entrySelector 3. The i = 16 step never matches, because 65536 is larger than any ushort.
        /// With numTables 0 no power qualifies, so both outputs end as zero. The return value
        /// always equals searchRange.
        /// </summary>
        private static ushort CalculateSearchRange(ushort numTables, out ushort searchRange, out ushort entrySelector)
        {
            for (int i = 16; i >= 0; i--)
            {
                int power = 1 << i;
                if (power <= numTables)
                {
                    searchRange = (ushort)(power << 4);
                    entrySelector = (ushort)i;
                    return searchRange;
                }
            }

            searchRange = 0;
            entrySelector = 0;
            return searchRange;
        }
    }
}
