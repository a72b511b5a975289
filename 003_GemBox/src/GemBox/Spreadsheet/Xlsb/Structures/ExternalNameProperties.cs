/*
 * A 7-byte record part: a built-in flag bit, 15 reserved bits, a 32-bit sheet index and one
 * trailing byte. That byte is discarded on read and written as zero.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class ExternalNameProperties : Structure
	{
		#region Properties

		public bool BuiltIn { get; set; }

		public uint SheetIndex { get; set; }

		#endregion

		#region Constructors

		public ExternalNameProperties(BReader reader)
		{
			this.BuiltIn = reader.ReadBit();
			reader.ReadBits(15);
			this.SheetIndex = reader.ReadUInt32();
			reader.ReadByte();
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.WriteBit(this.BuiltIn);
			writer.WriteBits(0, 15);
			writer.Write(this.SheetIndex);
			writer.Write((byte)0x00);
		}

		#endregion
	}
}
