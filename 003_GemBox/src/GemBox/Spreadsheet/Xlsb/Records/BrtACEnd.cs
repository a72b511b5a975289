/*
 * Record type 0x0026 that reads nothing from the reader and leaves serialization entirely to the
 * base SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtACEnd : Record
	{
		public const int Type = 0x0026;

		public override int TypeId => Type;

		public BrtACEnd(BReader reader) { }

		public BrtACEnd() { }

		protected override void SerializeContent(BWriter writer)
		{
			base.SerializeContent(writer);
		}
	}
}
