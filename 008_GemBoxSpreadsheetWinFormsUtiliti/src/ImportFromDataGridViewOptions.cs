using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.WinFormsUtilities
{
	/// <summary>
	/// Options to customize conversion from <see cref="System.Windows.Forms.DataGridView"/> to the spreadsheet.
	/// </summary>
	public sealed class ImportFromDataGridViewOptions
	{
		/// <summary>
		/// These fields are hidden from the debugger so only the checked properties show.
		/// columnHeaders stays false unless set, because no constructor sets it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int startRow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int startColumn;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool columnHeaders;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportFromDataGridViewOptions"/> class.
		/// </summary>
		public ImportFromDataGridViewOptions()
		{
			// A zero start row and column target the top-left cell.
			this.Initialize(0, 0);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportFromDataGridViewOptions"/> class.
		/// </summary>
		/// <param name="startRow">Zero-based start row index of the range, inclusive for imported row index</param>
		/// <param name="startColumn">Zero-based start column index of the range, inclusive for imported column index</param>
		public ImportFromDataGridViewOptions(int startRow, int startColumn)
		{
			this.Initialize(startRow, startColumn);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportFromDataGridViewOptions"/> class.
		/// </summary>
		/// <param name="startCell">Start cell reference in A1 style format.</param>
		public ImportFromDataGridViewOptions(string startCell)
		{
			int startRow, startColumn;
			// An A1 reference such as "C1" gives row 0 and column 2 before the non-negative checks
			// run.
			CellRange.PositionToRowColumn(startCell, out startRow, out startColumn);
			this.Initialize(startRow, startColumn);
		}

		/// <summary>
		/// Gets or sets the zero-based start row index of the range, inclusive for imported row index.
		/// </summary>
		public int StartRow
		{
			get
			{
				return this.startRow;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, "Value must be greater than or equal to zero.");

				this.startRow = value;
			}
		}

		/// <summary>
		/// Gets or sets the zero-based start column index of the range, inclusive for imported column index.
		/// </summary>
		public int StartColumn
		{
			get
			{
				return this.startColumn;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, "Value must be greater than or equal to zero.");

				this.startColumn = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to import column headers.
		/// </summary>
		public bool ColumnHeaders
		{
			get
			{
				return this.columnHeaders;
			}
			set
			{
				this.columnHeaders = value;
			}
		}

		/// <summary>
		/// Assigning through StartRow and StartColumn rather than the fields keeps the non-negative
		/// check for every constructor. A negative argument throws ArgumentOutOfRangeException.
		/// </summary>
		private void Initialize(int startRow, int startColumn)
		{
			this.StartRow = startRow;
			this.StartColumn = startColumn;
		}
	}
}
