/*
 * Record with id 162 that holds no data, and its reading constructor ignores the reader.
 */
namespace GemBox.Spreadsheet
{
    internal sealed class Record162 : RecordBase4
    {
        public Record162(BinaryRecordReader reader) {
        }

        public Record162() {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override int GetRecordId() {
            return 162;
        }
    }
}
