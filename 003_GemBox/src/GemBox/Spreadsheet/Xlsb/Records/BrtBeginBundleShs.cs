/*
 * Record type 0x008F with no fields; the reading constructor ignores the reader entirely.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginBundleShs : Record
	{
		public const int Type = 0x008F;

		public override int TypeId => Type;

		public BrtBeginBundleShs(BReader reader) { }

		public BrtBeginBundleShs() { }
	}
}
