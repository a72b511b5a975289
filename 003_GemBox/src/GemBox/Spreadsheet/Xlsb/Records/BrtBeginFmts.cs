/*
 * Holds one unsigned 32-bit count, read by the constructor and written back unchanged by
 * SerializeContent.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginFmts : Record
	{
		public const int Type = 0x0267;

		public override int TypeId => Type;

		public BrtBeginFmts(BReader reader)
		{
			this.Count = reader.ReadUInt32();
		}

		public BrtBeginFmts() { }

		public uint Count { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
		}
	}
}
