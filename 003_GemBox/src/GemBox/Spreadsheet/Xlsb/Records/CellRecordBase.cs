/*
 * Base for cell records: the cell structure is read first, and it is always written before the
 * subclass content because SerializeContent is sealed.
 */
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal abstract class CellRecordBase : Record
	{
		protected abstract void SerializeCellContent(BWriter writer);

		public CellRecordBase(BReader reader)
		{
			Cell = new Cell(reader);
		}

		public CellRecordBase()
		{
		}

		public Cell Cell { get; set; }

		protected sealed override void SerializeContent(BWriter writer)
		{
			Cell.Serialize(writer);
			SerializeCellContent(writer);
		}
	}
}
