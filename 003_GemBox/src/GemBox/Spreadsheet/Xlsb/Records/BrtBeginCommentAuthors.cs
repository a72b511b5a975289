/*
 * Record type 0x0276 with empty content: the reader is ignored and SerializeContent writes no
 * bytes at all.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCommentAuthors : Record
	{
		public const int Type = 0x0276;

		public override int TypeId => Type;

		public BrtBeginCommentAuthors(BReader reader) { }

		public BrtBeginCommentAuthors() { }

		protected override void SerializeContent(BWriter writer)
		{
		}
	}
}
