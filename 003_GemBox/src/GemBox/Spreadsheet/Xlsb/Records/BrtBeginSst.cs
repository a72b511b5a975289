/*
 * Carries two unsigned 32-bit counts, Total then Unique, which the constructor reads and
 * SerializeContent writes in that same order, eight bytes in all.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginSst : Record
	{
		public const int Type = 0x009F;

		public override int TypeId => Type;

		public BrtBeginSst(BReader reader)
		{
			this.Total = reader.ReadUInt32(); //cstTotal
			this.Unique = reader.ReadUInt32(); // cstUnique
		}

		public BrtBeginSst() { }

		public uint Total { get; set; }

		public uint Unique { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.Total);
			writer.Write(this.Unique);
		}
	}
}
