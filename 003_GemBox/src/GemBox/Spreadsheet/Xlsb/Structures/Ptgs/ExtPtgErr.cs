/*
 * Carries one raw byte, read and written unchanged, with PtgId set to 0x1C.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures.Ptgs
{
	internal class ExtPtgErr : Structure
	{
		public const byte PtgId = 0x1C;

		public byte Byte { get; set; }

		public ExtPtgErr(BReader reader)
		{
			this.Byte = reader.ReadByte();
		}

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Byte);
		}
	}
}
