/*
 * Record type 0x0252, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSmartTags : RawRecord
	{
		public const int Type = 0x0252;

		public override int TypeId => Type;

		public BrtBeginSmartTags(BReader reader) : base(reader) { }
	}
}
