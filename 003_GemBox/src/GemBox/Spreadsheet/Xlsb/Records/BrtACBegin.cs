/*
 * Wraps the record with type id 0x0025, passing the reader to the RawRecord base.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtACBegin : RawRecord
	{
		public const int Type = 0x0025;

		public override int TypeId => Type;

		public BrtACBegin(BReader reader) : base(reader) { }
	}
}
