/*
 * Common cell header of 8 bytes: a 32-bit column, a 24-bit style reference, one phonetic flag bit
 * and seven padding bits. Reading and Serialize consume and emit the fields in the same order.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region Cell

	internal class Cell : Structure
	{
		#region Properties

		public int Column { get; set; }

		public int StyleReference { get; set; }

		public bool ShowPhoneticInformation { get; set; }

		#endregion

		#region Constructors

		public Cell(BReader reader)
		{
			this.Column = reader.ReadInt32();
			this.StyleReference = reader.ReadInt24();
			this.ShowPhoneticInformation = reader.ReadBit();
			// Pads the flag byte to a full byte, because 24 bits plus 1 bit plus these 7 bits ends
			// on a byte boundary.
			reader.ReadBits(7); // G.
		}

		public Cell()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Column);
			writer.WriteInt24(this.StyleReference);
			writer.WriteBit(this.ShowPhoneticInformation);
			writer.WriteBits(0x0, 7); // G
		}

		#endregion
	}

	#endregion
}
