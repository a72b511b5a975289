/*
 * Holds a single unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginDXFs : Record
	{
		public const int Type = 0x01F9;

		public override int TypeId => Type;

		public BrtBeginDXFs(BReader reader)
		{
			this.Count = reader.ReadUInt32(); //cdxf
		}

		public BrtBeginDXFs() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
