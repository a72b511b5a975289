/*
 * Holds a single unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginMergeCells : Record
	{
		public const int Type = 0x00B1;

		public override int TypeId => Type;

		public BrtBeginMergeCells(BReader reader)
		{
			this.Count = reader.ReadUInt32();
		}

		public BrtBeginMergeCells() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
