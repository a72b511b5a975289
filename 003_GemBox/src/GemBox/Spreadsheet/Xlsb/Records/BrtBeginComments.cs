/*
 * Record type 0x0274 with empty content: nothing is read from the reader and nothing is written.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginComments : Record
	{
		public const int Type = 0x0274;

		public override int TypeId => Type;

		public BrtBeginComments(BReader reader) { }

		public BrtBeginComments() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
