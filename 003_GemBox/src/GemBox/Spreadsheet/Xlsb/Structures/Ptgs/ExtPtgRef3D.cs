/*
 * Reads a sheet pair then a cell location and writes both back in that order; PtgId is 0x3A.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures.Ptgs
{
	internal class ExtPtgRef3D : Structure
	{
		public const byte PtgId = 0x3A; //PtgRef3d

		public ExtSheetPair Tabs { get; set; }

		public RgceLocSmall Loc { get; set; }

		public ExtPtgRef3D(BReader reader)
		{
			this.Tabs = new(reader);
			this.Loc = new(reader);
		}

		public override void Serialize(BWriter writer)
		{
			this.Tabs.Serialize(writer);
			this.Loc.Serialize(writer);
		}
	}
}
