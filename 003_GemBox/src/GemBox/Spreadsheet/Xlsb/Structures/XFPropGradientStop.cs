/*
 * Reads a gradient stop as two skipped bytes, a double position and a color; Serialize writes
 * sixteen empty bits in place of the skipped bytes, then the position and the color.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class XFPropGradientStop : Structure
	{
		public XFPropGradientStop(BReader reader)
		{
			reader.ReadInt16();
			this.Position = reader.ReadDouble();
			this.Color = new(reader);
		}

		public XFPropGradientStop() { }

		public XFPropColor Color { get; set; }

		public double Position { get; set; }

		public override void Serialize(BWriter writer)
		{
			writer.WriteEmptyBits(16);
			writer.Write(this.Position);
			this.Color.Serialize(writer);
		}
	}
}
