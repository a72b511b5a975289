/*
 * Record type 0x0288, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCellIgnoreECs : RawRecord
	{
		public const int Type = 0x0288;

		public override int TypeId => Type;

		public BrtBeginCellIgnoreECs(BReader reader) : base(reader) { }
	}
}
