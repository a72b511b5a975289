/*
 * Holds a single unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginBorders : Record
	{
		public const int Type = 0x0265;

		public override int TypeId => Type;

		public BrtBeginBorders(BReader reader)
		{
			this.Count = reader.ReadUInt32(); //cborders
		}

		public BrtBeginBorders() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
