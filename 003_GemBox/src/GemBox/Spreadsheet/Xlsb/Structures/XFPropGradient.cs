/*
 * Stores a gradient as an unsigned 32-bit type followed by five doubles, the angle and the left,
 * right, top and bottom fill extents. These are read and written in this fixed order, 44 bytes in
 * total.
 */
namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class XFPropGradient : Structure
	{
		public XFPropGradient(BReader reader)
		{
			// The fields carry no tags, so any reordering here must be mirrored in Serialize.
			this.GradientType = reader.ReadUInt32();
			this.GradientAngle = reader.ReadDouble();
			this.FillToLeft = reader.ReadDouble();
			this.FillToRight = reader.ReadDouble();
			this.FillToTop = reader.ReadDouble();
			this.FillToBottom = reader.ReadDouble();
		}

		public XFPropGradient() { }

		public uint GradientType { get; set; }

		public double GradientAngle { get; set; }

		public double FillToLeft { get; set; }

		public double FillToRight { get; set; }

		public double FillToTop { get; set; }

		public double FillToBottom { get; set; }

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.GradientType);
			writer.Write(this.GradientAngle);
			writer.Write(this.FillToLeft);
			writer.Write(this.FillToRight);
			writer.Write(this.FillToTop);
			writer.Write(this.FillToBottom);
		}
	}
}
