/*
 * Record holding two signed 16-bit values, which are read from and written to the record stream in
 * the same order.
 */
namespace GemBox.Spreadsheet
{
    internal sealed class ShortPairRecord : RecordBase5
    {
        private short firstShort;
        private short secondShort;
        /// <summary>
        /// The first value read becomes FirstShort, and WriteTo must keep this order so that a
        /// written record reads back the same.
        /// </summary>
        public ShortPairRecord(BinaryRecordReader reader) {
            this.SetFirstShort(reader.ReadInt16());
            this.SetSecondShort(reader.ReadInt16());
        }

        public short FirstShort() {
            return this.firstShort;
        }

        public void SetFirstShort(short value) {
            this.firstShort = value;
        }

        public short SecondShort() {
            return this.secondShort;
        }

        public void SetSecondShort(short value) {
            this.secondShort = value;
        }

        public override void WriteTo(BinaryBitWriter writer) {
            writer.Write(this.FirstShort());
            writer.Write(this.SecondShort());
        }
    }
}
