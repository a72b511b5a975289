/*
 * Carries two unsigned 32-bit counts, Count then ManualCount; the constructor and SerializeContent
 * keep this order, so the eight bytes round-trip unchanged.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginColBrk : Record
	{
		public const int Type = 0x018A;

		public override int TypeId => Type;

		public BrtBeginColBrk(BReader reader)
		{
			this.Count = reader.ReadUInt32();
			this.ManualCount = reader.ReadUInt32();
		}

		public BrtBeginColBrk() { }

		public uint Count { get; set; }

		public uint ManualCount { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Count);
			writer.Write(this.ManualCount);
		}
	}
}
