/*
 * Reads a sheet pair followed by an area and serializes them in the same order; PtgId holds the
 * token identifier 0x3B.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures.Ptgs
{
	internal class ExtPtgArea3D : Structure
	{
		public const byte PtgId = 0x3B;

		public ExtSheetPair Tabs { get; set; }

		public RgceAreaSmall Area { get; set; }

		public ExtPtgArea3D(BReader reader)
		{
			this.Tabs = new(reader);
			this.Area = new(reader);
		}

		public override void Serialize(BWriter writer)
		{
			this.Tabs.Serialize(writer);
			this.Area.Serialize(writer);
		}
	}
}
