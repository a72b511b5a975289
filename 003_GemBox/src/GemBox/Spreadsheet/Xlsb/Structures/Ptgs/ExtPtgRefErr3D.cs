/*
 * Reads a sheet pair and skips four unused bytes, which Serialize replaces with a single zero int.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures.Ptgs
{
	internal class ExtPtgRefErr3D : Structure
	{
		public const byte PtgId = 0x3C;

		public ExtSheetPair Tabs { get; set; }

		public ExtPtgRefErr3D(BReader reader)
		{
			this.Tabs = new(reader);
			reader.ReadBytes(4); //unused
		}

		public override void Serialize(BWriter writer)
		{
			this.Tabs.Serialize(writer);
			writer.Write(0); //unused
		}
	}
}
