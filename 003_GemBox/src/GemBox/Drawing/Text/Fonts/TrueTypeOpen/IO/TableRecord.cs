/*
 * Describes one entry of a font's table directory: the tag, the checksum, the byte offset from the
 * start of the font and the unpadded length. Read and Write handle the four 32-bit fields in the
 * same order. Ordering compares tags alone as unsigned numbers, so a sorted array of records can
 * be searched either with another record or with a bare tag value.
 */
#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO
{
    internal readonly struct TableRecord : System.IComparable<TableRecord>, System.IComparable<uint>
    {
        internal readonly uint tableTag; // Table identifier.
        internal readonly uint checkSum; // CheckSum for this table.
        internal readonly uint offset;   // Offset from beginning of sfnt.
        internal readonly uint length;   // Length of this table in byte (actual length not padded length).

        internal TableRecord(uint tableTag, uint checkSum, uint offset, uint length)
        {
            this.tableTag = tableTag;
            this.checkSum = checkSum;
            this.offset = offset;
            this.length = length;
        }

        internal static TableRecord Read(TrueTypeOpenReader reader) =>
            new TableRecord(reader.ReadTag(), reader.ReadUInt32(), reader.ReadOffset32(), reader.ReadUInt32());

        internal void Write(TrueTypeOpenWriter writer)
        {
            writer.WriteTag(this.tableTag);
            writer.WriteUInt32(this.checkSum);
            writer.WriteOffset32(this.offset);
            writer.WriteUInt32(this.length);
        }

        public override string ToString() => string.Format(null, "tableTag = '{0}', checkSum = {1}, offset = {2}, length = {3}",
            TrueTypeOpenConvert.ToTagString(this.tableTag), this.checkSum, this.offset, this.length);

        /// <summary>
        /// Orders by tag only and ignores checksum, offset and length, so two records with the same
        /// tag compare equal.
        /// </summary>
        public int CompareTo(TableRecord other)
        {
            if (this.tableTag < other.tableTag)
                return -1;
            if (this.tableTag > other.tableTag)
                return 1;

            return 0;
        }

        /// <summary>
        /// Compares a record against a raw tag without building a dummy record, using the same
        /// unsigned tag order as the other overload.
        /// </summary>
        public int CompareTo(uint other)
        {
            if (this.tableTag < other)
                return -1;
            if (this.tableTag > other)
                return 1;

            return 0;
        }
    }
}
