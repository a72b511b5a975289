/*
 * Record type 0x0283, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginActiveXControls : RawRecord
	{
		public const int Type = 0x0283;

		public override int TypeId => Type;

		public BrtBeginActiveXControls(BReader reader) : base(reader) { }
	}
}
