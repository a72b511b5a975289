/*
 * Record type 0x0279 with empty content: the reader is ignored and SerializeContent writes no
 * bytes at all.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCommentList : Record
	{
		public const int Type = 0x0279;

		public override int TypeId => Type;
		
		public BrtBeginCommentList(BReader reader) { }

		public BrtBeginCommentList() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
