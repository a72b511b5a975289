/*
 * Holds the first and last tab indices as signed 16-bit values, read and written in that order,
 * four bytes in all.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures.Ptgs
{
	internal class ExtSheetPair : Structure
	{
		public short TabFirst { get; set; }

		public short TabLast { get; set; }

		public ExtSheetPair(BReader reader)
		{
			this.TabFirst = reader.ReadInt16();
			this.TabLast = reader.ReadInt16();
		}

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.TabFirst);
			writer.Write(this.TabLast);
		}
	}
}
