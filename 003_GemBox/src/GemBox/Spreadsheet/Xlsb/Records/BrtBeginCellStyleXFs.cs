/*
 * Holds a single unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCellStyleXFs : Record
	{
		public const int Type = 0x0272;

		public override int TypeId => Type;

		public BrtBeginCellStyleXFs(BReader reader)
		{
			this.Count = reader.ReadUInt32();
		}

		public BrtBeginCellStyleXFs() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
