/*
 * A gradient stop: a color followed by an 8-byte double position. The color is read through
 * BrtColor, and it must be set before Serialize or ToString when this object is built with the
 * parameterless constructor.
 */
using System.Text;
using GemBox.Spreadsheet.Xlsb.Records;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	internal class GradientStop : Structure
	{
		#region Properties

		public BrtColor Color { get; set; }

		public double Position { get; set; }

		#endregion

		#region Constructors

		public GradientStop(BReader reader)
		{
			this.Color = new BrtColor(reader);
			this.Position = reader.ReadDouble();
		}

		public GradientStop()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			this.Color.Serialize(writer, false);
			writer.Write(this.Position);
		}

		protected override void ContentToString(StringBuilder sb)
		{
			sb.AppendLine(" Color = ");
			this.Color.ToString(sb);
			sb.AppendLine(" Position = " + this.Position.ToString());
		}

		#endregion
	}
}
