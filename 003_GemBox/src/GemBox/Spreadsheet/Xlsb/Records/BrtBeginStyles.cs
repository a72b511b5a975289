/*
 * Holds a single unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginStyles : Record
	{
		public const int Type = 0x026B;

		public override int TypeId => Type;

		public BrtBeginStyles(BReader reader)
		{
			this.Count = reader.ReadUInt32();
		}

		public BrtBeginStyles() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
