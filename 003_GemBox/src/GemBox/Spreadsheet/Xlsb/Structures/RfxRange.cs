using System.Text;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region RfxRange

	/// <summary>
	/// Cell range given by four 32-bit indexes, rows first and then columns.
	/// </summary>
	internal class RfxRange : Structure
	{
		#region Properties

		/// <summary>
		/// Gets or sets the index of the first row in the selected range. The value MUST be between 0 and 1048575.
		/// </summary>
		public int RowFirst { get; set; }

		/// <summary>
		/// Gets or sets the index of the last row in the selected range. The value MUST be between 0 and 1048575.
		/// </summary>
		public int RowLast { get; set; }

		/// <summary>
		/// Gets or sets the index of the first column in the selected range. The value MUST be between 0 and 16383.
		/// </summary>
		public int ColumnFirst { get; set; }

		/// <summary>
		/// Gets or sets the index of the last column in the selected range. The value MUST be between 0 and 16383.
		/// </summary>
		public int ColumnLast { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Reads row first, row last, column first, column last; Serialize keeps the same order.
		/// </summary>
		public RfxRange(BReader reader)
		{
			this.RowFirst = reader.ReadInt32();
			this.RowLast = reader.ReadInt32();
			this.ColumnFirst = reader.ReadInt32();
			this.ColumnLast = reader.ReadInt32();
		}

		public RfxRange()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.RowFirst);
			writer.Write(this.RowLast);
			writer.Write(this.ColumnFirst);
			writer.Write(this.ColumnLast);
		}

		/// <summary>
		/// Renders as [rowFirst,colFirst]:[rowLast,colLast], so rows 0 to 2 and columns 1 to 3 give
		/// [0,1]:[2,3].
		/// </summary>
		protected override void ContentToString(StringBuilder sb)
		{
			sb.Append($"[{this.RowFirst},{this.ColumnFirst}]:[{this.RowLast},{this.ColumnLast}]");
		}

		#endregion
	}

	#endregion
}
