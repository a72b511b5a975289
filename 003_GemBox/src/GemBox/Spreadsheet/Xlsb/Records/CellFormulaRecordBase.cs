/*
 * Base for cell records that carry a formula. After the cell structure come the subclass's value,
 * then a 16-bit flag block of which only the second bit, AlwaysCalculate, is kept, then the parsed
 * formula. Reading and SerializeCellContent follow this same order.
 */
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal abstract class CellFormulaRecordBase : CellRecordBase
	{
		protected abstract void ReadValue(BReader reader);

		protected abstract void SerializeValue(BWriter writer);

		public CellFormulaRecordBase(BReader reader) : base(reader)
		{
			ReadValue(reader);
			reader.ReadBit();
			AlwaysCalculate = reader.ReadBit();
			reader.ReadBits(14);
			ParsedFormula = new ParsedFormula(reader);
		}

		public CellFormulaRecordBase()
		{
		}

		public object Value { get; set; }

		public bool AlwaysCalculate { get; set; }

		public ParsedFormula ParsedFormula { get; set; }

		protected override void SerializeCellContent(BWriter writer)
		{
			SerializeValue(writer);
			writer.WriteEmptyBits(1);
			writer.WriteBit(AlwaysCalculate);
			writer.WriteEmptyBits(14);
			ParsedFormula.Serialize(writer);
		}
	}
}
