/*
 * Record type 0x0133, built by passing the reader to the RawRecord base.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSxSelect : RawRecord
	{
		public const int Type = 0x0133;

		public override int TypeId => Type;

		public BrtBeginSxSelect(BReader reader) : base(reader) { }
	}
}
