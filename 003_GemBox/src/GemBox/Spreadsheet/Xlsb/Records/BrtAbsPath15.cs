/*
 * Record type 0x0817, built by passing the reader to the RawRecord base constructor.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtAbsPath15 : RawRecord
	{
		public const int Type = 0x0817;

		public override int TypeId => Type;

		public BrtAbsPath15(BReader reader) : base(reader) { }
	}
}
