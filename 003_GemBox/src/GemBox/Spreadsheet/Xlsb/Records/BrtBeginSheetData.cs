/*
 * Record type 0x0091 with no fields; the reading constructor ignores the reader.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSheetData : Record
	{
		public const int Type = 0x0091;

		public override int TypeId => Type;

		public BrtBeginSheetData(BReader reader) { }

		public BrtBeginSheetData() { }
	}
}
