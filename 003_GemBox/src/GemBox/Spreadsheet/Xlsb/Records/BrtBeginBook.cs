/*
 * Record type 0x0083 with no fields; the reading constructor ignores the reader.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginBook : Record
	{
		public const int Type = 0x0083;

		public override int TypeId => Type;

		public BrtBeginBook(BReader reader) { }

		public BrtBeginBook() { }
	}
}
