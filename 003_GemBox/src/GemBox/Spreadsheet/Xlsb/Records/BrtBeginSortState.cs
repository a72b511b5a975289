/*
 * Record type 0x0212, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSortState : RawRecord
	{
		public const int Type = 0x0212;

		public override int TypeId => Type;

		public BrtBeginSortState(BReader reader) : base(reader) { }
	}
}
