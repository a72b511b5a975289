/*
 * Holds a 14-bit count and two flags, hidden then locked, read from a bit record. WriteTo emits
 * the fields in the same order and widths the constructor reads, so the two must change together.
 */
namespace GemBox.Spreadsheet
{
	internal sealed class FlagsRecord3 : RecordBase5
	{
		private int count;
		private bool hidden;
		private bool locked;

		public FlagsRecord3(BinaryRecordReader reader) {
			SetCount(reader.ReadBits(14));
			SetHidden(reader.ReadBit());
			SetLocked(reader.ReadBit());
		}

		public override void WriteTo(BinaryBitWriter writer) {
			writer.WriteBits(GetCount(), 14);
			writer.WriteBit(IsHidden());
			writer.WriteBit(IsLocked());
		}

		public int GetCount() {
			return count;
		}

		public void SetCount(int value) {
			count = value;
		}

		public bool IsHidden() {
			return hidden;
		}

		public void SetHidden(bool value) {
			hidden = value;
		}

		public bool IsLocked() {
			return locked;
		}

		public void SetLocked(bool value) {
			locked = value;
		}
	}
}
