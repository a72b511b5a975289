/*
 * Copies a table straight from a source stream, using a table record that is already known; the
 * class is for output only. Write seeks fontStream to the record's offset and copies the length
 * rounded up to a multiple of four. It reports the record's stored checksum and unpadded length.
 * Reading or subsetting throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal class WriteOnlyTable : TrueTypeOpenFontTable
    {
        protected readonly TableRecord tableRecord;
        protected readonly Stream fontStream;

        public WriteOnlyTable(TableRecord tableRecord, Stream fontStream)
        {
            this.tableRecord = tableRecord;
            this.fontStream = fontStream;
        }

        public sealed override uint TableTag => this.tableRecord.tableTag;

        internal sealed override void Read(TrueTypeOpenReader reader, uint length)
        {
            throw new NotSupportedException();
        }

        internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            // Rounds up to the next multiple of four by adding 3 and clearing the two low bits.
            // Example: length 13 gives 16, and length 16 stays 16. The padding bytes are also
            // copied from the stream.
            var paddedLength = (TrueTypeOpenConvert.ToInt32(this.tableRecord.length) + 3) & -4;
            writer.Length = (uint)paddedLength;
            checkSum = this.tableRecord.checkSum;
            // Repositions the stream passed to the constructor, so any other user of that stream
            // sees the changed position.
            this.fontStream.Position = this.tableRecord.offset;
            writer.Write(this.fontStream, paddedLength);

            return this.tableRecord.length;
        }

        internal sealed override void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs)
        {
            throw new NotSupportedException();
        }
    }
}
