/*
 * Record type 0x0298 with empty content: nothing is read from the reader and nothing is written.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginFnGroup : Record
	{
		public const int Type = 0x0298;

		public override int TypeId => Type;

		public BrtBeginFnGroup(BReader reader) { }

		public BrtBeginFnGroup() { }

		protected override void SerializeContent(BWriter writer) { }
	}
}
