/*
 * Record type 0x008B with empty content: nothing is read from the reader and nothing is written.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCsViews : Record
	{
		public const int Type = 0x008B;

		public override int TypeId => Type;

		public BrtBeginCsViews(BReader reader) { }

		public BrtBeginCsViews() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
