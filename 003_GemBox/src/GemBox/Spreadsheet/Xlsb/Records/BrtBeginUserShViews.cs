/*
 * Record type 0x01A6, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginUserShViews : RawRecord
	{
		public const int Type = 0x01A6;

		public override int TypeId => Type;

		public BrtBeginUserShViews(BReader reader) : base(reader) { }
	}
}
