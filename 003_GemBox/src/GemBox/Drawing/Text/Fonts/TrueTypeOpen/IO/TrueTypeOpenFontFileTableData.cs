/*
 * Refers to a table's bytes inside the original font file instead of copying them, and streams
 * those bytes into the output when written. The constructor finds the table record by tag, using a
 * binary search over the sorted records of TrueTypeOpenFontFile. It can also skip a leading part
 * of the table that the caller has already parsed.
 */
using System.IO;
using GemBox.Collections;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO
{
    internal class TrueTypeOpenFontFileTableData : TrueTypeOpenFontTableData
    {
        private readonly FontFile file;
        private readonly uint offset;
        private readonly uint length;

        internal TrueTypeOpenFontFileTableData(TrueTypeOpenFontFile file, uint tableTag, uint readerOffset)
        {
            this.file = file.BaseFile;
            // If the tag is absent, the index becomes -1 and the array access throws
            // IndexOutOfRangeException. readerOffset moves the start forward and shortens the
            // length by the same amount. Example: a table at offset 1000 with length 500 and
            // readerOffset 32 yields offset 1032 and length 468.
            var found = file.TableRecords.BinarySearch(tableTag, out int index);
            var tableRecord = file.TableRecords[found ? index : -1];
            this.offset = tableRecord.offset + readerOffset;
            this.length = tableRecord.length - readerOffset;
        }

        internal static TrueTypeOpenFontFileTableData Create(TrueTypeOpenFontFile file, uint tableTag) =>
            new TrueTypeOpenFontFileTableData(file, tableTag, 0);

        /// <summary>
        /// Each call opens a new stream from the base file and leaves disposal to the caller; Write
        /// disposes the stream it opens.
        /// </summary>
        internal Stream Open()
        {
            var stream = this.file.Open();
            stream.Position = this.offset;
            return stream;
        }

        internal sealed override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            // Adds to writer.Length instead of setting it. A table that has already written a
            // header (postTable sets 32) therefore ends with the header length plus the copied
            // bytes. The checksum is left null.
            writer.Length += this.length;
            using (var stream = this.Open())
                writer.Write(stream, TrueTypeOpenConvert.ToInt32(this.length));

            checkSum = null;
            return this.length;
        }
    }
}
