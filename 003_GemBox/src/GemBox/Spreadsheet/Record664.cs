/*
 * Record with id 664 that holds no data: the reading constructor ignores its reader, and
 * ProcessRecord writes nothing.
 */
namespace GemBox.Spreadsheet
{
    internal sealed class Record664 : RecordBase4
    {
        public Record664(BinaryRecordReader reader) {
        }

        public Record664() {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override int GetRecordId() {
            return 664;
        }

        protected override void ProcessRecord(BinaryBitWriter writer) {
        }
    }
}
