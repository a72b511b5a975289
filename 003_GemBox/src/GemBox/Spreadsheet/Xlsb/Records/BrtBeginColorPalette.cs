/*
 * Record type 0x01D9 with empty content: the reader is ignored and SerializeContent writes no
 * bytes at all.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginColorPalette : Record
	{
		public const int Type = 0x01D9;

		public override int TypeId => Type;

		public BrtBeginColorPalette(BReader reader) { }

		public BrtBeginColorPalette() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
