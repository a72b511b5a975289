/*
 * Record type 0x0294, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginListParts : RawRecord
	{
		public const int Type = 0x0294;

		public override int TypeId => Type;

		public BrtBeginListParts(BReader reader) : base(reader) { }
	}
}
