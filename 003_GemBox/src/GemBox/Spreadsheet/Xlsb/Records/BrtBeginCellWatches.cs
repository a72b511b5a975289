/*
 * Record type 0x025D, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCellWatches : RawRecord
	{
		public const int Type = 0x025D;

		public override int TypeId => Type;

		public BrtBeginCellWatches(BReader reader) : base(reader) { }
	}
}
