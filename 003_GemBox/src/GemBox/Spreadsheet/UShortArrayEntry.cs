/*
 * Holds one 16-bit header and an array of 16-bit values loaded from a given stream offset.
 */
using System.IO;

namespace GemBox.Spreadsheet
{
    internal sealed class UShortArrayEntry
    {
        private ushort header;
        private ushort[] entries;
        public UShortArrayEntry() {
        }

        public ushort Header() {
            return this.header;
        }

        internal void SetHeader(ushort value) {
            this.header = value;
        }

        public ushort[] Entries() {
            return this.entries;
        }

        internal void SetEntries(ushort[] value) {
            this.entries = value;
        }

        /// <summary>
        /// Seeks to offset measured from the stream start, then reads the header, a count and that
        /// many values. For example, a count of 3 reads three more values and leaves the reader
        /// just after them.
        /// </summary>
        public static UShortArrayEntry Read(ByteReader reader, long offset) {
            reader.Seek(offset, System.IO.SeekOrigin.Begin);
            UShortArrayEntry result = new UShortArrayEntry();
            result.SetHeader(reader.ReadUInt16());
            ushort count = reader.ReadUInt16();
            result.SetEntries(reader.ReadUInt16Array(count));
            return result;
        }
    }
}
