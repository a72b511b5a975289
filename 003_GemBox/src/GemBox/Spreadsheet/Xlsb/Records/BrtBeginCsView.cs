/*
 * Reads a selected flag padded with fifteen bits to sixteen, then an unsigned zoom and a signed
 * workbook view index; SerializeContent writes the same fields in the same order.
 */
namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginCsView : Record
	{
		public const int Type = 0x008D;

		public override int TypeId => Type;

		public BrtBeginCsView(BReader reader)
		{
			this.Selected = reader.ReadBit();
			reader.ReadBits(15);
			this.Zoom = reader.ReadUInt32();
			this.WorkbookView = reader.ReadInt32();
		}

		public BrtBeginCsView() { }

		public bool Selected { get; set; }

		public uint Zoom { get; set; }

		public int WorkbookView { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.WriteBit(this.Selected);
			writer.WriteEmptyBits(15);
			writer.Write(this.Zoom);
			writer.Write(this.WorkbookView);
		}
	}
}
