/*
 * Record type 0x0081 with no fields; the reading constructor ignores the reader.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSheet : Record
	{
		public const int Type = 0x0081;

		public override int TypeId => Type;

		public BrtBeginSheet(BReader reader) { }

		public BrtBeginSheet() { }
	}
}
