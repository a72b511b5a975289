/*
 * Raw-payload record read whole from the reader, reporting the fixed record id 428.
 */
namespace GemBox.Spreadsheet
{
	internal sealed class LegacyRecord : RawPayloadRecord
	{
		public LegacyRecord(BinaryRecordReader reader) : base(reader) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetRecordId() {
			return 428;
		}
	}
}
