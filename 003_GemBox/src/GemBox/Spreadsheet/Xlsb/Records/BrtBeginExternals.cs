/*
 * Record type 0x0161 with no fields; the reading constructor ignores the reader.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginExternals : Record
	{
		public const int Type = 0x0161;

		public override int TypeId => Type;

		public BrtBeginExternals(BReader reader) { }

		public BrtBeginExternals() { }
	}
}
