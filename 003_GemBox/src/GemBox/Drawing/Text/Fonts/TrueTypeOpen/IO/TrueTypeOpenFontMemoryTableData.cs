/*
 * Holds a copy of a table's bytes in memory, together with a checksum computed once at read time,
 * so Write can emit them without reading the source again.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO
{
    internal sealed class TrueTypeOpenFontMemoryTableData : TrueTypeOpenFontTableData
    {
        private readonly byte[] paddedBytes;
        private readonly uint length;
        private readonly uint checkSum;

        private TrueTypeOpenFontMemoryTableData(byte[] paddedBytes, uint length, uint checkSum)
        {
            this.paddedBytes = paddedBytes;
            this.length = length;
            this.checkSum = checkSum;
        }

        /// <summary>
        /// The steps depend on their order. Moving to the table end lets UpdatePadding(length)
        /// settle the reader's length. The buffer is then sized from reader.Length and filled from
        /// offset 0. The offset is rewound again before CalculateCheckSum, so the checksum starts
        /// from the beginning. isHead is passed on for 'head' and 'bhed' tables.
        /// </summary>
        internal static TrueTypeOpenFontMemoryTableData Create(TrueTypeOpenReader reader, uint length, bool isHead)
        {
            reader.Offset = length;
            reader.UpdatePadding(length);
            reader.Offset = 0;

            var paddedBytes = new byte[reader.Length];
            reader.Read(paddedBytes, 0, paddedBytes.Length);
            reader.Offset = 0;
            var checkSum = reader.CalculateCheckSum(isHead);
            return new TrueTypeOpenFontMemoryTableData(paddedBytes, length, checkSum);
        }

        /// <summary>
        /// Sets writer.Length to the padded buffer size but returns the unpadded table length.
        /// </summary>
        internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        {
            writer.Length = (uint)this.paddedBytes.Length;
            writer.Write(this.paddedBytes, 0, this.paddedBytes.Length);
            checkSum = this.checkSum;
            return this.length;
        }
    }
}
