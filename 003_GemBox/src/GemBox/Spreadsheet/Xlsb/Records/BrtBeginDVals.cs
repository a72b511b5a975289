/*
 * Record type 0x023D, built by passing the reader to the RawRecord base.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginDVals : RawRecord
	{
		public const int Type = 0x023D;

		public override int TypeId => Type;

		public BrtBeginDVals(BReader reader) : base(reader) { }
	}
}
