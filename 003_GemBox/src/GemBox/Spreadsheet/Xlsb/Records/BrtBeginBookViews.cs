/*
 * Record type 0x0087 with empty content: nothing is read from the reader and nothing is written.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginBookViews : Record
	{
		public const int Type = 0x0087;

		public override int TypeId => Type;

		public BrtBeginBookViews(BReader reader) { }

		public BrtBeginBookViews() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
