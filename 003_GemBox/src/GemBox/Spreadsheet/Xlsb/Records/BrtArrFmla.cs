/*
 * Reads and writes an array formula record: a range, one flag bit, seven padding bits, then the
 * parsed formula, in the same order both ways.
 */
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb.Records
{
	internal class BrtArrFmla : Record
	{
		public const int Type = 0x01AA;

		public override int TypeId => Type;

		public BrtArrFmla(BReader reader)
		{
			this.Range = new(reader);
			this.AlwaysCalc = reader.ReadBit();
			// The seven skipped bits and the flag together take eight bits; SerializeContent
			// writes them back as empty bits so the formula starts at the same offset.
			reader.ReadBits(7);
			this.ParsedFormula = new(reader);
		}

		public BrtArrFmla() { }

		public RfxRange Range { get; set; }

		public bool AlwaysCalc { get; set; }

		public ParsedFormula ParsedFormula { get; set; }

		protected override void SerializeContent(BWriter writer)
		{
			this.Range.Serialize(writer);
			writer.WriteBit(this.AlwaysCalc);
			writer.WriteEmptyBits(7);
			this.ParsedFormula.Serialize(writer);
		}
	}
}
