/*
 * Holds an unsigned external link index and signed first and last sheet indices, twelve bytes read
 * and written in the same order.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class Xti : Structure
	{
		public Xti(BReader reader)
		{
			this.ExternalLink = reader.ReadUInt32();
			this.FirstSheet = reader.ReadInt32();
			this.LastSheet = reader.ReadInt32();
		}

		public Xti() { }

		public uint ExternalLink { get; set; }

		public int FirstSheet { get; set; }

		public int LastSheet { get; set; }

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.ExternalLink);
			writer.Write(this.FirstSheet);
			writer.Write(this.LastSheet);
		}
	}
}
