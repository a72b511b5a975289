/*
 * Record type 0x01CD, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginConditionalFormatting : RawRecord
	{
		public const int Type = 0x01CD;

		public override int TypeId => Type;

		public BrtBeginConditionalFormatting(BReader reader) : base(reader) { }
	}
}
