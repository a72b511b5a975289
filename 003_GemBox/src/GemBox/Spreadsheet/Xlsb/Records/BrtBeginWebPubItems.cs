/*
 * Record type 0x022A, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginWebPubItems : RawRecord
	{
		public const int Type = 0x022A;

		public override int TypeId => Type;

		public BrtBeginWebPubItems(BReader reader) : base(reader) { }
	}
}
