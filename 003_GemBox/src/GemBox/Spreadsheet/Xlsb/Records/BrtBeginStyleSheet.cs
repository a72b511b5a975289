/*
 * Record type 0x0116 with no fields; the reading constructor ignores the reader.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginStyleSheet : Record
	{
		public const int Type = 0x0116;

		public override int TypeId => Type;

		public BrtBeginStyleSheet(BReader reader) { }

		public BrtBeginStyleSheet() { }
	}
}
