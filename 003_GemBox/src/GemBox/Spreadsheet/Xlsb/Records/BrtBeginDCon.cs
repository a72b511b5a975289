/*
 * Record type 0x01EF, built by passing the reader to the RawRecord base.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginDCon : RawRecord
	{
		public const int Type = 0x01EF;

		public override int TypeId => Type;

		public BrtBeginDCon(BReader reader) : base(reader) { }
	}
}
