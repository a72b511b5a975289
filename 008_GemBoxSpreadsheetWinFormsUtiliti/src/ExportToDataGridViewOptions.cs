using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.WinFormsUtilities
{
	/// <summary>
	/// Options to customize conversion from spreadsheet to the <see cref="System.Windows.Forms.DataGridView"/>.
	/// </summary>
	public sealed class ExportToDataGridViewOptions
	{
		/// <summary>
		/// These fields are hidden from the debugger so only the checked properties show. Until
		/// set, columnHeaders is false, headerCellPredicate is null and headerRowSearchingDirection
		/// is TopToBottom, the zero value of the enum.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int startRow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int startColumn;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int numberOfRows;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int numberOfColumns;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool columnHeaders;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Predicate<ExcelCell> headerCellPredicate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SearchingDirection headerRowSearchingDirection;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportToDataGridViewOptions"/> class.
		/// </summary>
		public ExportToDataGridViewOptions()
		{
			// A zero start and zero counts make IsDefault true for a new instance.
			this.Initialize(0, 0, 0, 0);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportToDataGridViewOptions"/> class.
		/// </summary>
		/// <param name="startRow">Zero-based start row index of the range, inclusive for inner data area export.</param>
		/// <param name="startColumn">Zero-based start column index of the range, inclusive for inner data area export.</param>
		/// <param name="numberOfRows">Number of rows to export. If zero, the method exports data until the end or until empty row.</param>
		/// <param name="numberOfColumns">Number of columns to export. If zero, the method exports data until the end or until empty column.</param>
		public ExportToDataGridViewOptions(int startRow, int startColumn, int numberOfRows, int numberOfColumns)
		{
			this.Initialize(startRow, startColumn, numberOfRows, numberOfColumns);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportToDataGridViewOptions"/> class.
		/// </summary>
		/// <param name="startCell">Start cell reference in A1 style format.</param>
		/// <param name="numberOfRows">Number of rows to export. If zero, the method exports data until the end or until empty row.</param>
		/// <param name="numberOfColumns">Number of columns to export. If zero, the method exports data until the end or until empty column.</param>
		public ExportToDataGridViewOptions(string startCell, int numberOfRows, int numberOfColumns)
		{
			int startRow, startColumn;
			// The A1 reference becomes zero-based indices, so "B3" gives row 2 and column 1. These
			// then pass through the same non-negative checks as the other constructors.
			CellRange.PositionToRowColumn(startCell, out startRow, out startColumn);
			this.Initialize(startRow, startColumn, numberOfRows, numberOfColumns);
		}

		/// <summary>
		/// Gets or sets the zero-based start row index of the range, inclusive for inner data area export.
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
		/// Gets or sets the zero-based start column index of the range, inclusive for inner data area export.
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
		/// Gets or sets the number of rows to export. If zero, the method exports data until the end or until empty row.
		/// </summary>
		public int NumberOfRows
		{
			get
			{
				return this.numberOfRows;
			}
			set
			{
				// Zero is allowed here because it is the open-ended case, so only negative counts
				// throw.
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, "Value must be greater than or equal to zero.");

				this.numberOfRows = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of columns to export. If zero, the method exports data until the end or until empty column.
		/// </summary>
		public int NumberOfColumns
		{
			get
			{
				return this.numberOfColumns;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, "Value must be greater than or equal to zero.");

				this.numberOfColumns = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to export column headers.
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
		/// Gets or sets a predicate which determines whether the <see cref="ExcelCell"/> will be considered header cell.
		/// </summary>
		public Predicate<ExcelCell> HeaderCellPredicate
		{
			get
			{
				return this.headerCellPredicate;
			}
			set
			{
				this.headerCellPredicate = value;
			}
		}

		/// <summary>
		/// Gets or sets the header row searching direction.
		/// </summary>
		public SearchingDirection HeaderRowSearchingDirection
		{
			get
			{
				return this.headerRowSearchingDirection;
			}
			set
			{
				this.headerRowSearchingDirection = value;
			}
		}

		/// <summary>
		/// Only the four range values are compared. ColumnHeaders, the header predicate and the
		/// search direction are ignored, so an instance that changes only those still counts as
		/// default.
		/// </summary>
		internal bool IsDefault()
		{
			return this.StartRow == 0 &&
				this.StartColumn == 0 &&
				this.NumberOfRows == 0 &&
				this.NumberOfColumns == 0;
		}

		/// <summary>
		/// Values go through the property setters rather than the fields. This way a negative
		/// argument to any constructor throws the same ArgumentOutOfRangeException as a later
		/// assignment.
		/// </summary>
		private void Initialize(int startRow, int startColumn, int numberOfRows, int numberOfColumns)
		{
			this.StartRow = startRow;
			this.StartColumn = startColumn;
			this.NumberOfRows = numberOfRows;
			this.NumberOfColumns = numberOfColumns;
		}
	}
}
