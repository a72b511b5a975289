using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GemBox.Document.Tables;

namespace GemBox.Document.Tables;

/// <summary>
/// Represents a table in a <see cref="Section"/> element.
/// </summary>
public sealed class Table : Block, IContentElement, IFormatSource<TableProperties>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	public Table(DocumentModel document) : this(document, true)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rows">The rows.</param>
	public Table(DocumentModel document, IEnumerable<TableRow> rows) : this(document)
	{
		// Null rows throw. Each row is added through Rows, in order.
		ArgumentValidator.ThrowIfNull(rows, ResourceStrings.GetString(-1865258464));

		foreach (var item in rows)
		{
			Rows.Add(item);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rows">The rows.</param>
	public Table(DocumentModel document, params TableRow[] rows) : this(document, (IEnumerable<TableRow>)rows)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rowCount">The row count.</param>
	/// <param name="columnCount">The column count.</param>
	/// <param name="tableCellCreator">(Optional) The callback used to create custom table cells.</param>
	public Table(DocumentModel document, int rowCount, int columnCount, CreateTableCell? tableCellCreator) : this(document)
	{
		// Zero rows or columns are allowed and give an empty table; only negative counts throw.
		if (rowCount < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864913464), rowCount, MessageFormatter.FormatMessage22(0));

		if (columnCount < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864913859), columnCount, MessageFormatter.FormatMessage22(0));

		for (var i = 0; i < rowCount; i++)
		{
			var row = new TableRow(document);

			// The row joins the table before its cells are added.
			Rows.Add(row);

			for (var j = 0; j < columnCount; j++)
			{
				// The creator receives the row and column index. A null result falls back to a
				// plain TableCell.
				row.Cells.Add(tableCellCreator?.Invoke(i, j) ?? new TableCell(document));
			}
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Table"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="rowCount">The row count.</param>
	/// <param name="columnCount">The column count.</param>
	public Table(DocumentModel document, int rowCount, int columnCount) : this(document, rowCount, columnCount, null)
	{
	}

	/// <summary>
	/// When touchTableFormat is true, properties are created on the fresh default format; internal
	/// callers can skip that step.
	/// </summary>
	internal Table(DocumentModel document, bool touchTableFormat) : base(document)
	{
		columns = new TableColumnCollection();
		rows = new TableRowCollection(this);
		tableFormat = document.GetFormatDefaults().GetDefaultTableProperties();

		if (touchTableFormat)
			this.TableFormat.CreateProperties();
	}

	/// <summary>
	/// Rows are not copied here. Columns and the column format change are cloned, and a clone that
	/// is not a ColumnFormatChange becomes null through the "as" cast.
	/// </summary>
	private Table(DocumentModel document, Table source) : base(document)
	{
		columns = new TableColumnCollection();
		rows = new TableRowCollection(this);

		this.columns = source.columns.Clone();

		SetColumnsFormat(source.GetColumnsFormat()?.Clone() as ColumnFormatChange);
	}

	TableRowCollection rows;
	TableColumnCollection columns;
	TableMetadata? metadata;
	TableProperties tableFormat;
	ColumnFormatChange? columnsFormat;
	bool columnSpanDirty;

	internal bool IsColumnSpanDirty()
	{
		return columnSpanDirty;
	}

	internal void SetColumnSpanDirty(bool columnSpanDirty)
	{
		this.columnSpanDirty = columnSpanDirty;
	}

	/// <summary>
	/// Gets the element type.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
		=> ElementType.Table;

	/// <summary>
	/// Gets the rows.
	/// </summary>
	/// <value>The rows.</value>
	public TableRowCollection Rows
		=> rows;

	/// <summary>
	/// Gets the columns.
	/// </summary>
	public TableColumnCollection Columns
		=> columns;

	/// <summary>
	/// Gets the metadata for DOCX format.
	/// </summary>
	public TableMetadata Metadata
	{
		get
		{
			// Metadata is created on first read. HasMetadata treats an untouched default instance
			// as absent.
			metadata ??= new TableMetadata();

			return metadata;
		}
	}

	internal void SetMetadata(TableMetadata metadata)
	{
		this.metadata = metadata;
	}

	internal bool HasMetadata()
	{
		return metadata != null && !metadata.IsDefault();
	}

	/// <summary>
	/// Gets the document.
	/// </summary>
	/// <value>The document.</value>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override DocumentModel Document
		=> tableFormat.GetDocument();

	/// <summary>
	/// Gets or sets the table format.
	/// </summary>
	/// <value>The table format.</value>
	[AllowNull]
	public TableFormat TableFormat
	{
		get
		{
			return new TableFormat(this);
		}
		set
		{
			if (value == null)
			{
				this.tableFormat = this.Document.GetFormatDefaults().GetDefaultTableProperties();
				return;
			}

			value.SetParent(this, ref this.tableFormat);
		}
	}

	/// <summary>
	/// Gets or sets the table format revision. Assigned <paramref name="value"/> must be a <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.
	/// </summary>
	/// <value>The table format revision.</value>
	/// <exception cref="System.InvalidOperationException"><paramref name="value"/> is not a <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.</exception>
	public GemBox.Document.Tracking.TableFormatRevision? TableFormatRevision
	{
		get
		{
			if (TableFormat.GetOldFormat() == null)
				return null;

			return new Tracking.TableFormatRevision(this, TableFormat.GetOldFormat());
		}
		set
		{
			if (value == null)
			{
				TableFormat.SetOldFormat(null);
				return;
			}

			if (value.RevisionType != Tracking.RevisionType.FormatChange)
				throw new InvalidOperationException(ResourceStrings.GetString(-1864913886)
					+ value.RevisionType.ToString());

			// A revision without a style takes the table's current style, and this writes to the
			// assigned revision's format.
			if (value.TableFormat.Style == null)
				value.TableFormat.Style = this.TableFormat.Style;

			TableFormat.SetOldFormat(value.GetOldTableFormat());
		}
	}

	internal ColumnFormatChange? GetColumnsFormat()
	{
		return this.columnsFormat;
	}

	internal void SetColumnsFormat(ColumnFormatChange? value)
	{
		this.columnsFormat = value;
	}

	/// <summary>
	/// Gets or sets the columns revision. Assigned <paramref name="value"/> must be a <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.
	/// </summary>
	/// <value>The columns revision.</value>
	/// <exception cref="System.InvalidOperationException"><paramref name="value"/> is not a <see cref="GemBox.Document.Tracking.RevisionType.FormatChange"/>.</exception>
	public GemBox.Document.Tracking.TableColumnCollectionRevision? ColumnsRevision
	{
		get
		{
			if (GetColumnsFormat() == null)
				return null;

			return new Tracking.TableColumnCollectionRevision(this, GetColumnsFormat());
		}
		set
		{
			if (value == null)
			{
				SetColumnsFormat(null);
				return;
			}

			if (value.RevisionType != Tracking.RevisionType.FormatChange)
				throw new InvalidOperationException(ResourceStrings.GetString(-1864913796)
					+ value.RevisionType.ToString());

			SetColumnsFormat(value.GetColumnData());
		}
	}

	internal int GetRowCount()
	{
		return Rows.Count;
	}

	internal int GetColumnCount()
	{
		// The count is cached and rebuilt only while the column span flag is set.
		if (IsColumnSpanDirty())
			RecalculateGrid();

		return columnCount;
	}

	internal void SetColumnCount(int value)
	{
		columnCount = value;
	}

	/// <summary>
	/// Gets a string that is displayed as the Debug.Text property value for the visualizers in the Debugger.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override string DebuggerDisplay
		=> string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864913848), base.DebuggerDisplay, Rows.Count, Columns.Count);

	internal override Element CreateCopy(DocumentModel document)
	{
		return new Table(document, this);
	}

	/// <summary>
	/// Creates a new instance of the <see cref="Table"/> class that is a copy of the current instance.
	/// </summary>
	/// <returns>A new <see cref="Table"/> that is a copy of this instance.</returns>
	public new Table Clone(bool cloneDescendants)
	{
		return (Table)base.Clone(cloneDescendants);
	}

	/// <summary>
	/// Merges grid columns that no cell boundary falls on, and shrinks cell spans and column widths
	/// to match.
	/// </summary>
	internal void ResolveColumnWidths()
	{
		var columnSpans = new List<int>();
		foreach (var row in Rows)
		{
			// A row's GridBefore marks the column just before it as a boundary.
			var j = row.RowFormat.GetGridBefore();
			while (j >= columnSpans.Count)
				columnSpans.Add(0);

			if (j > 0)
				columnSpans[j - 1] = 1;

			foreach (var tc in row.Cells)
			{
				if (tc.GetColumnIndex() >= 0)
				{
					var last = tc.GetColumnIndex() + tc.ColumnSpan - 1;
					while (last >= columnSpans.Count)
						columnSpans.Add(0);

					// Marks the last grid column the cell covers as a boundary.
					columnSpans[last] = 1;
				}
			}
		}

		{
			// Each column gets the number of the group that ends at the next boundary; for
			// example, marks [1,0,1,1] become groups [0,1,1,2].
			int number = 0;
			int i = 0;
			while (i < columnSpans.Count)
			{
				int q = 0;
				while (columnSpans[i + q] == 0)
					q++;

				q++;
				for (var j = 0; j < q; j++)
					columnSpans[i + j] = number;

				i += q;
				number++;
			}
		}

		var span_mismatches = new List<System.Collections.Generic.KeyValuePair<TableCell, int>>();
		foreach (var row in Rows)
		{
			foreach (var tc in row.Cells)
			{
				if (tc.ColumnSpan > 1)
				{
					var init = tc.GetColumnIndex();
					if (init >= 0)
					{
						// final is clamped to the last grid column.
						int final = Math.Min(init + tc.ColumnSpan - 1, GetColumnCount() - 1);
						// The new span counts the groups the cell covers. With groups [0,1,1,2], a
						// cell at column 0 spanning 3 gets 2.
						var nspan = columnSpans[final] - columnSpans[init] + 1;
						if (nspan != tc.ColumnSpan)
						{
							span_mismatches.Add(new System.Collections.Generic.KeyValuePair<TableCell, int>(tc, nspan));
						}
					}
				}
			}
		}

		// Spans change only after the scan, so every span and GetColumnCount stay as they were
		// when the groups were built.
		foreach (var p in span_mismatches)
			p.Key.ColumnSpan = p.Value;

		if (Columns.Count > 0)
		{
			// Widths of the columns in one group are summed: widths 10, 20, 30, 40 with groups
			// [0,1,1,2] give 10, 50, 40. Columns beyond columnSpans are dropped.
			var newWidths = new List<double>();
			int i = 0;
			int max = Math.Min(columnSpans.Count, Columns.Count);
			while (i < max)
			{
				var num = columnSpans[i];
				var v = 0.0;
				while (i < max && columnSpans[i] == num)
				{
					v += Columns[i].PreferredWidth;
					i++;
				}

				newWidths.Add(v);
			}

			Columns.Clear();
			foreach (var v in newWidths)
				Columns.Add(new TableColumn(v));
		}
	}

	int columnCount;

	/// <summary>
	/// The column count is the sum of the first row's spans. cols[i] holds how many rows column i
	/// is still taken by a vertical span, where 1 means free.
	/// </summary>
	internal void RecalculateGrid()
	{
		int columnCount = 0;
		if (Rows.Count > 0)
		{
			foreach (var tc in Rows[0].Cells)
				columnCount += tc.ColumnSpan;
		}

		SetColumnCount(columnCount);

		var cols = new int[columnCount];
		{
			for (var i = 0; i < columnCount; i++)
				cols[i] = 1;
		}

		for (var p = 0; p < Rows.Count; p++)
		{
			var tr = Rows[p];
			tr.SetRowIndex(p);
			var i = 0;
			foreach (var tc in tr.Cells)
			{
				// A cell that finds no free column keeps index -1, which ResolveColumnWidths
				// skips.
				tc.SetColumnIndex(-1);

				// For example, if row 0 holds A with RowSpan 2 and then B, cols is [2, 1]. In row
				// 1, column 0 is skipped and decremented, so the first cell lands at index 1.
				for (; (i < columnCount) && (cols[i] > 1); i++)
					cols[i]--;

				if (i < columnCount)
				{
					tc.SetColumnIndex(i);
					for (var k = 0; k < tc.ColumnSpan && i < columnCount; i++, k++)
						cols[i] = tc.RowSpan;
				}
			}

			// Columns after the row's last cell still count down their vertical spans.
			for (; i < columnCount; i++)
			{
				if (cols[i] > 1)
					cols[i]--;
			}
		}

		// Clearing the flag stops GetColumnCount from recalculating until spans are marked dirty
		// again.
		SetColumnSpanDirty(false);
	}

	internal override IEnumerable<ElementType> GetContentTypes(ElementCollection collection)
	{
		if (ReferenceEquals(collection, rows))
			yield return ElementType.TableRow;
	}

	internal override void Accept(ElementVisitor visitor)
	{
		visitor.Visit(this);
	}

	#region IContentElement Members

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IEnumerable<ElementCollection> IContentElement.Content
	{
		get { yield return rows; }
	}

	#endregion

	bool ITryConverter<TableProperties>.TryMap<U>(Func<TableProperties, U> func, out U value)
	{
		return TableQueryHelper<U>.Find(this, func, out value);
	}

	TableProperties IFormatHolder<TableProperties>.GetItem()
	{
		return tableFormat;
	}

	void IFormatHolder<TableProperties>.SetItem(TableProperties value)
	{
		tableFormat = value ?? this.Document.GetFormatDefaults().GetDefaultTableProperties();
	}

	StyleDescriptor<TableProperties> IFormatHolder<TableProperties>.GetDescriptor()
	{
		return this.tableFormat.GetDocument().GetFormatDefaults().GetTablePropertiesDescriptor();
	}
}
