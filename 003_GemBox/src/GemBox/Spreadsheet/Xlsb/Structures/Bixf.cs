/*
 * Reads and writes a border entry: one border-type byte, one reserved byte, then a color. The
 * color must be assigned before Serialize or ToString when the parameterless constructor is used.
 */
using System.Text;
using GemBox.Spreadsheet.Xlsb.Records;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class Bixf : Structure
	{
		#region Properties

		public byte BorderType { get; set; }

		public BrtColor Color { get; set; }

		#endregion

		#region Constructors

		public Bixf(BReader reader)
		{
			this.BorderType = reader.ReadByte();
			// Reserved byte; it is discarded here and written back as zero.
			reader.ReadByte();

			this.Color = new BrtColor(reader);
		}

		public Bixf()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.BorderType);
			writer.Write((byte)0x00);

			this.Color.Serialize(writer, false);
		}

		protected override void ContentToString(StringBuilder sb)
		{
			sb.AppendLine(" BorderType = " + this.BorderType.ToString());
			sb.AppendLine(" Color = ");
			this.Color.ToString(sb);
		}

		#endregion
	}
}
