/*
 * Record type 0x01F4, built by passing the reader to the RawRecord base.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginScenMan : RawRecord
	{
		public const int Type = 0x01F4;

		public override int TypeId => Type;

		public BrtBeginScenMan(BReader reader) : base(reader) { }
	}
}
