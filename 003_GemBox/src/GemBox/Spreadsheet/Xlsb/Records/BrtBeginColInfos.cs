/*
 * Record type 0x0186 with empty content: nothing is read from the reader and nothing is written.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginColInfos : Record
	{
		public const int Type = 0x0186;

		public override int TypeId => Type;

		public BrtBeginColInfos(BReader reader) { }

		public BrtBeginColInfos() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
