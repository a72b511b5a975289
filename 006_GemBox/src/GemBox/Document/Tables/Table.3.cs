namespace GemBox.Document.Tables;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using GemBox.Document;
using GemBox.Document.Tracking;

/// <summary>
/// Represents a table in a document.
/// </summary>
public sealed class Table : Block, IFormatHolder<TableFormatDefinition>, IFormatOwner<TableFormatDefinition>, IFormatProjector<TableFormatDefinition>, IContentElement
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TableRowCollection rows;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TableColumnCollection columns = new TableColumnCollection();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TableMetadata metadata;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TableColumnCollectionRevision columnsRevision;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TableFormatDefinition tableFormatContent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int columnCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool needsColumnsUpdate;

	#endregion

	#region Table_Constructor_content_DocumentModel

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	public Table(DocumentModel document)
		: this(document, true)
	{
	}

	#endregion

	#region Table_Constructor_content_DocumentModel_TableRow_Array

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rows">The rows.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentNullException"><paramref name="rows"/> is <c>null</c>.</exception>
	public Table(DocumentModel document, params TableRow[] rows)
		: this(document, (IEnumerable<TableRow>)rows)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rows">The rows.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentNullException"><paramref name="rows"/> is <c>null</c>.</exception>
	public Table(DocumentModel document, IEnumerable<TableRow> rows)
		: this(document)
	{
		#region Preconditions

		if (rows == null)
			throw new ArgumentNullException(nameof(rows));

		#endregion

		foreach (var row in rows)
			this.Rows.Add(row);
	}

	#endregion

	#region Table_Constructor_content_DocumentModel_Int_Int

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rowCount">The row count.</param>
	/// <param name="columnCount">The column count.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="rowCount"/> is less than <c>0</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="columnCount"/> is less than <c>0</c>.</exception>
	public Table(DocumentModel document, int rowCount, int columnCount)
		: this(document, rowCount, columnCount, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rowCount">The row count.</param>
	/// <param name="columnCount">The column count.</param>
	/// <param name="tableCellCreator">The table cell creator.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="rowCount"/> is less than <c>0</c>.</exception>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="columnCount"/> is less than <c>0</c>.</exception>
	public Table(DocumentModel document, int rowCount, int columnCount, CreateTableCell tableCellCreator)
		: this(document)
	{
		#region Preconditions

		if (rowCount < 0)
			throw new ArgumentOutOfRangeException(nameof(rowCount), rowCount, ArgumentValueFactory.GetMustBeAtLeastMessage(0));

		if (columnCount < 0)
			throw new ArgumentOutOfRangeException(nameof(columnCount), columnCount, ArgumentValueFactory.GetMustBeAtLeastMessage(0));

		#endregion

		// Zero rows or zero columns are allowed and give an empty table or rows without cells.
		for (int r = 0; r < rowCount; ++r)
		{
			var row = new TableRow(document);
			// The row joins the table before its cells are added, so each cell insert marks this
			// table's layout pending.
			this.Rows.Add(row);

			for (int c = 0; c < columnCount; ++c)
			{
				// ReSharper disable once SimplifyConditionalTernaryExpression
				var cell = tableCellCreator != null
					? tableCellCreator(r, c) ?? new TableCell(document)
					: new TableCell(document);

				row.Cells.Add(cell);
			}
		}
	}

	#endregion

	#region Private Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="assignDocumentStyles">if set to <c>true</c> table format is initialized with document styles.</param>
	internal Table(DocumentModel document, bool assignDocumentStyles)
		: base(document)
	{
		this.rows = new TableRowCollection(this);
		// Must be set before TableFormat is used below and before Document is read, because
		// Document is taken from this format.
		this.tableFormatContent = document.GetFormatCache().GetBlankTableFormat();

		if (assignDocumentStyles)
		{
			this.TableFormat.InitAssignDocumentStyles();
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="source">The source.</param>
	private Table(DocumentModel document, Table source)
		: base(document)
	{
		this.rows = new TableRowCollection(this);
		// Only the column collection is copied here; rows start empty.
		this.columns = source.columns.Clone();
	}

	#endregion

	#region needsColumnsUpdate

	/// <summary>
	/// Indicates that columns and cells have to be updated.
	/// </summary>
	internal bool IsLayoutPending()
	{
		return this.needsColumnsUpdate;
	}

	/// <summary>
	/// Indicates that columns and cells have to be updated.
	/// </summary>
	/// <param name="value">The value.</param>
	internal void SetLayoutPending(bool value)
	{
		this.needsColumnsUpdate = value;
	}

	#endregion

	#region ElementType

	/// <summary>
	/// Gets the type of the <see cref="Element"/>, Inline or Block.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
	{
		get { return ElementType.Table; }
	}

	#endregion

	#region Document

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override DocumentModel Document
	{
		// The owning document comes from the table format, not from a stored field.
		get { return this.tableFormatContent.GetDocument(); }
	}

	#endregion

	#region Rows

	/// <summary>
	/// Gets the <see cref="TableRow"/> collection.
	/// </summary>
	public TableRowCollection Rows
	{
		get { return this.rows; }
	}

	#endregion

	#region Columns

	/// <summary>
	/// Gets the <see cref="Table"/> column collection.
	/// </summary>
	public TableColumnCollection Columns
	{
		get { return this.columns; }
	}

	#endregion

	#region Metadata

	/// <summary>
	/// Gets the <see cref="Table"/> metadata.
	/// </summary>
	public TableMetadata Metadata
	{
		get
		{
			// Created on first read. HasCustomMetadata checks the field directly, so it never
			// allocates one.
			if (this.metadata == null)
				this.metadata = new TableMetadata();

			return this.metadata;
		}
	}

	/// <summary>
	/// Sets the <see cref="Table"/> metadata.
	/// </summary>
	/// <param name="value">The value.</param>
	internal void SetMetadata(TableMetadata value)
	{
		this.metadata = value;
	}

	/// <summary>
	/// Indicates whether the <see cref="Table"/> metadata is not blank.
	/// </summary>
	internal bool HasCustomMetadata()
	{
		return this.metadata != null && !this.metadata.IsBlank();
	}

	#endregion

	#region TableFormat

	/// <summary>
	/// Gets or sets the <see cref="TableFormat"/> that specifies look and layout of the current <see cref="Table"/>.
	/// </summary>
	public TableFormat TableFormat
	{
		// Each read returns a new wrapper over this table.
		get { return new TableFormat(this); }

		set
		{
			if (value == null)
			{
				// Null resets to the document's blank table format instead of storing null.
				this.tableFormatContent = this.Document.GetFormatCache().GetBlankTableFormat();
			}
			else
			{
				value.AddRef(this, ref this.tableFormatContent);

				// An existing format-change revision is queued again so it follows the new format.
				if (this.TableFormatRevision != null)
				{
					this.TableFormatRevision.QueueStyleUpdate(this);
				}
			}
		}
	}

	#endregion

	#region TableFormatRevision

	public TableFormatRevision TableFormatRevision
	{
		get { return this.TableFormat.GetRevision(); }

		set
		{
			if (value == null)
			{
				this.TableFormat.AddRef((TableFormatRevision)null);
			}
			else
			{
				#region Preconditions

				// Only format-change revisions apply to a table as a whole.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException(
						Resources.RevisionTypeIsNotSupported + value.RevisionType);

				#endregion

				value.QueueStyleUpdate(this);
				value.InitOwnerDocument(this.Document);

				// A revision without its own style takes the table's current style, before the
				// revision is attached.
				if (value.TableFormat.Style == null)
					value.TableFormat.Style = this.TableFormat.Style;

				this.TableFormat.AddRef(value);
			}
		}
	}

	#endregion

	#region ColumnsRevision

	public TableColumnCollectionRevision ColumnsRevision
	{
		get { return this.columnsRevision; }

		set
		{
			if (value == null)
			{
				this.columnsRevision = null;
			}
			else
			{
				#region Preconditions

				// Column revisions must be format changes as well.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException(Resources.RevisionTypeIsNotSupported + value.RevisionType);

				#endregion

				value.QueueStyleUpdate(this);
				this.columnsRevision = value;
			}
		}
	}

	#endregion

	#region internal methods

	#region GetRowCount

	/// <summary>
	/// Gets number of rows.
	/// </summary>
	/// <returns>
	/// Number of rows.
	/// </returns>
	internal int GetRowCount()
	{
		return this.Rows.Count;
	}

	#endregion

	#region GetColumnCount

	/// <summary>
	/// Gets number of columns.
	/// </summary>
	/// <returns>
	/// Number of columns.
	/// </returns>
	internal int GetColumnCount()
	{
		// The column count is valid only after a rebuild, so a pending layout is resolved first.
		if (this.IsLayoutPending())
			this.RecalculateGrid();

		return this.columnCount;
	}

	#endregion

	#region SetColumnCount

	/// <summary>
	/// Sets number of columns.
	/// </summary>
	/// <param name="value">The value.</param>
	internal void SetColumnCount(int value)
	{
		this.columnCount = value;
	}

	#endregion

	#endregion

	#region DebuggerDisplay

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override string DebuggerDisplay
	{
		get
		{
			return string.Format(CultureInfo.InvariantCulture,
				"{0}, Rows = {1}, Columns = {2}", base.DebuggerDisplay, this.Rows.Count, this.Columns.Count);

		}
	}

	#endregion

	#region Clone

	internal override Element CreateCopy(DocumentModel document)
	{
		return new Table(document, this);
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <param name="cloneDescendants"><c>true</c> to clone the whole element tree.</param>
	/// <returns>
	/// A new object that is a copy of this instance.
	/// </returns>
	public new Table Clone(bool cloneDescendants)
	{
		return (Table)base.Clone(cloneDescendants);
	}

	#endregion

	#region NormalizeColumnWidths

	/// <summary>
	/// Changes cell spans so that all elements can fit.
	/// </summary>
	internal void NormalizeColumnWidths()
	{
		// One entry per grid column, set to 1 where at least one cell ends. Boundaries that no
		// cell ends on can then be merged away.
		List<int> cols = new List<int>();
		foreach (TableRow row in this.Rows)
		{
			foreach (TableCell cell in row.Cells)
			{
				int end = cell.GetColumnIndex() + cell.ColumnSpan - 1;

				while (cols.Count <= end)
					cols.Add(0);

				cols[end] = 1;
			}
		}

		int current = 0;

		// Groups each run of grid columns with no cell ending on it together with the marked
		// column that closes the run, and numbers the groups. Markers 0,1,0,0,1 become 0,0,1,1,1,
		// so five grid columns collapse to two. The inner scan cannot run past the end because the
		// last entry is always marked: it is the largest cell end seen.
		for (int i = 0; i < cols.Count; )
		{
			int count = 0;
			while (cols[i + count] == 0) ++count;
			++count;

			for (int k = 0; k < count; ++k)
				cols[i + k] = current;

			i += count; ++current;
		}

		// New spans are gathered first and applied afterwards. Setting ColumnSpan marks the layout
		// pending, and the next GetColumnIndex call would then rebuild the grid from a mix of old
		// and new spans.
		var modifyColspans = new List<KeyValuePair<TableCell, int>>();

		foreach (TableRow row in this.Rows)
		{
			foreach (TableCell cell in row.Cells)
			{
				if (cell.ColumnSpan > 1)
				{
					// The new span counts the merged groups between the cell's first and last grid
					// column. With groups 0,0,1,1,1, a cell over grid columns 0 to 4 goes from
					// span 5 to 1 - 0 + 1 = 2.
					int newSpan = cols[cell.GetColumnIndex() + cell.ColumnSpan - 1] - cols[cell.GetColumnIndex()] + 1;

					if (newSpan != cell.ColumnSpan)
						modifyColspans.Add(new KeyValuePair<TableCell, int>(cell, newSpan));
				}
			}
		}

		foreach (KeyValuePair<TableCell, int> p in modifyColspans)
			p.Key.ColumnSpan = p.Value;

		if (this.Columns.Count > 0)
		{
			List<double> widths = new List<double>();

			int k = 0;
			int max = Math.Min(cols.Count, this.Columns.Count);

			// Sums the preferred widths of grid columns in the same group. Widths 10, 20, 30, 40,
			// 50 over groups 0,0,1,1,1 give 30 and 120. Columns past the end of either list are
			// dropped.
			while (k < max)
			{
				int c = cols[k];
				double width = 0.0;

				while (k < max && cols[k] == c)
					width += this.Columns[k++].PreferredWidth;

				widths.Add(width);
			}

			this.Columns.Clear();

			foreach (double width in widths)
				this.Columns.Add(new TableColumn(width));
		}
	}

	#endregion

	#region RecalculateGrid

	/// <summary>
	/// Updates information about cells (such as neighbors).
	/// </summary>
	internal void RecalculateGrid()
	{
		// The grid width comes from the first row alone. Later rows that cover more columns are
		// clipped, and a table with no rows gets zero columns.
		int columnCount = 0;

		if (this.Rows.Count > 0)
		{
			foreach (TableCell c in this.Rows[0].Cells)
				columnCount += c.ColumnSpan;
		}

		this.SetColumnCount(columnCount);

		// Per grid column, a value above 1 means a cell from an earlier row still covers that
		// column in the current row. A value of 1 means the column is free.
		int[] cols = new int[columnCount];

		for (int i = 0; i < columnCount; ++i)
			cols[i] = 1;

		for (int r = 0; r < this.Rows.Count; ++r)
		{
			TableRow row = this.Rows[r];
			row.SetRowIndex(r);

			int cellPos = 0;

			foreach (TableCell cell in row.Cells)
			{
				// A cell that finds no free column left in this row keeps -1.
				cell.SetColumnIndex(-1);

				// Skips columns held by a row span from above, counting each one down once for
				// this row.
				while (cellPos < columnCount && cols[cellPos] > 1)
					--cols[cellPos++];

				if (cellPos < columnCount)
				{
					cell.SetColumnIndex(cellPos);

					// Stamps the cell's row span on every column it covers. Any part of the span
					// past the grid width is ignored.
					for (int k = 0; k < cell.ColumnSpan && cellPos < columnCount; ++cellPos, ++k)
						cols[cellPos] = cell.RowSpan;
				}
			}

			// Columns after the row's last cell still have their spans counted down. Without this,
			// a vertical merge there would reach one row too far.
			while (cellPos < columnCount)
			{
				if (cols[cellPos] > 1)
					--cols[cellPos];

				++cellPos;
			}
		}

		// Cleared last, so an exception part way through leaves the grid marked stale.
		this.SetLayoutPending(false);
	}

	#endregion

	#region EnumerateElementTypes

	/// <summary>
	/// Gets the elements.
	/// </summary>
	/// <param name="collection">The collection.</param>
	/// <returns>
	/// The elements.
	/// </returns>
	internal override IEnumerable<ElementType> EnumerateElementTypes(ElementCollection collection)
	{
		// Rows are the only content type listed for a table.
		if (collection == this.Rows)
			yield return ElementType.TableRow;
	}

	#endregion

	#region Content

	IEnumerable<ElementCollection> IContentElement.Content
	{
		get
		{
			// Preserve order of sub-content.
			yield return this.Rows;
		}
	}

	#endregion

	#region AcceptVisitor

	internal override void AcceptVisitor(IElementVisitor visitor)
	{
		visitor.Visit(this);
	}

	#endregion

	#region IFormatProjector<TableFormatDefinition> Members

	bool IFormatProjector<TableFormatDefinition>.TryProject<U>(Func<TableFormatDefinition, U> projection, out U value)
	{
		return FormatProjectionHelper<U>.TryProject<U>(this, projection, out value);
	}

	#endregion

	#region IFormatHolder<TableFormatDefinition> Members

	TableFormatDefinition IFormatHolder<TableFormatDefinition>.GetFormat()
	{
		return this.tableFormatContent;
	}

	void IFormatHolder<TableFormatDefinition>.SetFormat(TableFormatDefinition value)
	{
		// Null maps to the blank table format.
		this.tableFormatContent = value ?? this.Document.GetFormatCache().GetBlankTableFormat();
	}

	FormatCollection<TableFormatDefinition> IFormatHolder<TableFormatDefinition>.GetFormatCollection()
	{
		return this.tableFormatContent.GetDocument().GetFormatCache().GetTableFormats();
	}

	#endregion
}
