/*
 * A column span stored as two 32-bit integers, first column then last, 8 bytes in all. The reader
 * constructor and Serialize use the same field order.
 */
using System.Text;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region BrtColSpan

	internal class BrtColSpan : Structure
	{
		#region Properties

		public int FirstColumn { get; set; }

		public int LastColumn { get; set; }

		#endregion

		#region Constructors

		public BrtColSpan(BReader reader)
		{
			this.FirstColumn = reader.ReadInt32();
			this.LastColumn = reader.ReadInt32();
		}

		public BrtColSpan() { }

		#endregion

		#region Methods

		protected override void ContentToString(StringBuilder sb)
		{
			sb.AppendLine(" FirstColumn = " + this.FirstColumn.ToString());
			sb.AppendLine(" LastColumn = " + this.LastColumn.ToString());
		}

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.FirstColumn);
			writer.Write(this.LastColumn);
		}

		#endregion
	}

	#endregion
}
