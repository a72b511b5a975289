/*
 * Reads an author index, a cell range and 16 trailing bytes that are discarded; SerializeContent
 * writes the index, the range and 16 zero bytes in that order.
 */
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtBeginComment : Record
	{
		public const int Type = 0x027B;

		public override int TypeId => Type;

		public BrtBeginComment(BReader reader)
		{
			this.AuthorIndex = reader.ReadInt32();
			this.Cell = new(reader);
			reader.ReadBytes(16);
		}

		public BrtBeginComment() { }

		public int AuthorIndex { get; set; }

		public RfxRange Cell { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			writer.Write(this.AuthorIndex);
			this.Cell.Serialize(writer);
			writer.Write(new byte[16]);
		}
	}
}
