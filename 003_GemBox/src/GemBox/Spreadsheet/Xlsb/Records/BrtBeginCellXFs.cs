/*
 * Holds a single unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCellXFs : Record
	{
		public const int Type = 0x0269;

		public override int TypeId => Type;

		public BrtBeginCellXFs(BReader reader)
		{
			this.Count = reader.ReadUInt32();
		}

		public BrtBeginCellXFs() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
