/*
 * Two-byte font style flags. The first byte carries bits in a fixed order: bit 0 is ignored, then
 * italic, another ignored bit, then strikeout, outline, shadow, condense and extend. The second
 * byte is reserved. Reading and writing must keep this exact bit order so that files round-trip.
 */
using System.Text;
using GemBox.Spreadsheet.Xlsb.Records;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region FontFlags

	internal class FontFlags : Structure
	{
		#region Properties

		private byte AH { get; set; }

		public bool Italic { get; set; }

		public bool Strikeout { get; set; }

		public bool Outline { get; set; }

		public bool Shadow { get; set; }

		public bool Condense { get; set; }

		public bool Extend { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// The two discarded bits are positions 0 and 2, and the final byte is reserved. Reading
		/// all 16 bits leaves the reader positioned at the next field.
		/// </summary>
		public FontFlags(BReader reader)
		{
			reader.ReadBit();
			this.Italic = reader.ReadBit();
			reader.ReadBit();
			this.Strikeout = reader.ReadBit();
			this.Outline = reader.ReadBit();
			this.Shadow = reader.ReadBit();
			this.Condense = reader.ReadBit();
			this.Extend = reader.ReadBit();
			reader.ReadByte();
		}

		public FontFlags()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes zero in the ignored positions and in the reserved byte, so any values in those
		/// bits on input are not preserved.
		/// </summary>
		public override void Serialize(BWriter writer)
		{
			writer.WriteBit(false);
			writer.WriteBit(this.Italic);
			writer.WriteBit(false);
			writer.WriteBit(this.Strikeout);
			writer.WriteBit(this.Outline);
			writer.WriteBit(this.Shadow);
			writer.WriteBit(this.Condense);
			writer.WriteBit(this.Extend);
			writer.Write((byte)0x00);
		}

		protected override void ContentToString(StringBuilder sb)
		{
			sb.AppendLine(" Italic = " + this.Italic.ToString());
			sb.AppendLine(" Strikeout = " + this.Strikeout.ToString());
			sb.AppendLine(" Outline = " + this.Outline.ToString());
			sb.AppendLine(" Shadow = " + this.Shadow.ToString());
			sb.AppendLine(" Condense = " + this.Condense.ToString());
			sb.AppendLine(" Extend = " + this.Extend.ToString());
		}

		#endregion
	}

	#endregion
}
