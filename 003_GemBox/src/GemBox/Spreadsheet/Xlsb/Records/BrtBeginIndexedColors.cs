/*
 * Record type 0x0235 with empty content: the reader is ignored and SerializeContent writes no
 * bytes at all.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginIndexedColors : Record
	{
		public const int Type = 0x0235;

		public override int TypeId => Type;

		public BrtBeginIndexedColors(BReader reader) { }

		public BrtBeginIndexedColors() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
