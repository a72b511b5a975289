/*
 * Record type 0x00A1, built by passing the reader to the RawRecord base.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginAFilter : RawRecord
	{
		public const int Type = 0x00A1;

		public override int TypeId => Type;

		public BrtBeginAFilter(BReader reader) : base(reader) { }
	}
}
