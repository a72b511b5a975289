/*
 * Reads a sheet pair and discards eight unused bytes; Serialize writes the pair, then two zero
 * ints in place of the skipped bytes.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures.Ptgs
{
	internal class ExtPtgAreaErr3D : Structure
	{
		public const byte PtgId = 0x3D;

		public ExtSheetPair Tabs { get; set; }

		public ExtPtgAreaErr3D(BReader reader)
		{
			this.Tabs = new(reader);
			reader.ReadBytes(8); //unused
		}

		public override void Serialize(BWriter writer)
		{
			this.Tabs.Serialize(writer);
			writer.Write(0); //unused
			writer.Write(0); //unused
		}
	}
}
