/*
 * Keeps a table's contents as opaque bytes without parsing them. Read decides where the bytes
 * live. Tables longer than MaxMemoryDataLength (9452 by default) stay in the font file and are
 * re-located by tag. Shorter tables are copied into memory along with a checksum, and 'head' and
 * 'bhed' get the isHead flag. Write forwards to that data object, and subsetting makes a shallow
 * clone that shares it.
 */
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal abstract class ReadOnlyTable : TrueTypeOpenFontTable
    {
        private TrueTypeOpenFontTableData data;

        protected virtual uint MaxMemoryDataLength => 9450 + 2;

        /// <summary>
        /// Sealed, so derived tables can tune the limit only through MaxMemoryDataLength.
        /// </summary>
        internal sealed override uint MaxReadLength => this.MaxMemoryDataLength;

        internal sealed override void Read(TrueTypeOpenReader reader, uint length)
        {
            this.data = length > this.MaxMemoryDataLength
                   ? (TrueTypeOpenFontTableData)TrueTypeOpenFontFileTableData.Create(this.Font.File, this.TableTag)
                   : TrueTypeOpenFontMemoryTableData.Create(reader, length, this.TableTag == 0x68656164 /* 'head' */ || this.TableTag == 0x62686564 /* 'bhed' */);
        }

        internal sealed override uint Write(TrueTypeOpenWriter writer, out uint? checkSum) => this.data.Write(writer, out checkSum);

        internal sealed override TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs) => (TrueTypeOpenFontTable)this.MemberwiseClone();

        internal sealed override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
        {
        }
    }
}
