/*
 * Record type 0x028D, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginUserCsViews : RawRecord
	{
		public const int Type = 0x028D;

		public override int TypeId => Type;

		public BrtBeginUserCsViews(BReader reader) : base(reader) { }
	}
}
