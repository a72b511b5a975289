/*
 * Packs a column reference into 16 bits: a 14-bit column index, which caps it at 16383, then the
 * column-relative flag and the row-relative flag.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class ColRelShort : Structure
	{
		#region Properties

		public int Col { get; set; }

		public bool ColRel { get; set; }

		public bool RwRel { get; set; }

		#endregion

		#region Constructors

		public ColRelShort(BReader reader)
		{
			this.Col = reader.ReadBits(14);
			this.ColRel = reader.ReadBit();
			this.RwRel = reader.ReadBit();
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.WriteBits(this.Col, 14);
			writer.WriteBit(this.ColRel);
			writer.WriteBit(this.RwRel);
		}

		#endregion
	}
}
