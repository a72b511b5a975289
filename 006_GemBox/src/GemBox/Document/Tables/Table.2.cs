/*
 * Defines the table element of the document tree and the grid that places its cells. A table owns
 * a row collection, rows own cell collections, and each cell records its column span, row span and
 * grid column. Changing a cell's span only sets the table's dirty flag. The next call that asks
 * for a grid column, a row index or the column count then runs RebuildGrid once, which renumbers
 * rows and reassigns every cell's grid column. RecalculateColumnWidths merges grid columns that no
 * cell ends in, and shrinks spans and column widths to match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GemBox.Document.Tracking;
using M = System.Math;
#pragma warning disable 1591

namespace GemBox.Document.Tables
{
	/// <summary>
	/// Block-level table whose rows live in rowCollection and whose column widths live in
	/// columnCollection; formatting is held in formatData and reached through wrapper objects.
	/// </summary>
	public sealed class Table : Block, IContentElement, IFormatHost<TableFormatData>
	{
		TableRowCollection rowCollection;
		TableColumnCollection columnCollection;
		TableMetadata metadataStore;
		TableColumnCollectionRevision columnsRevisionStore;
		TableFormatData formatData;
		/// <summary>
		/// Grid width stored by the last RebuildGrid; it stays 0 until a rebuild has run.
		/// </summary>
		int cachedColumnCount;

		#region Constructors

		public Table(DocumentModel document) : this(document, true)
		{
		}

		/// <summary>
		/// Adds the given rows in enumeration order after the default constructor has set up an
		/// empty table with fresh format data; a null sequence is rejected by the argument check.
		/// </summary>
		public Table(DocumentModel document, IEnumerable<TableRow> rows) : this(document)
		{
			ArgumentChecks.arje(rows, ResourceStrings.hug(-1415365497));

			foreach (var row in rows)
				this.rowCollection.Add(row);
		}

		public Table(DocumentModel document, params TableRow[] rows) : this(document, (IEnumerable<TableRow>) rows)
		{
		}

		/// <summary>
		/// Builds a rowCount by columnCount table; zero for either count is allowed and gives rows
		/// without cells or no rows at all, while negatives throw. Each row is added to the table
		/// before its cells are filled, and a null creator, or a creator returning null, yields a
		/// plain TableCell for that position.
		/// </summary>
		public Table(DocumentModel document, int rowCount, int columnCount, CreateTableCell tableCellCreator) : this(document)
		{
			if (rowCount < 0)
				throw new ArgumentOutOfRangeException(ResourceStrings.hug(-1415365390), rowCount, ArgumentHelper.lva(0));

			if (columnCount < 0)
				throw new ArgumentOutOfRangeException(ResourceStrings.hug(-1415365379), columnCount, ArgumentHelper.lva(0));

			for (var i = 0; i < rowCount; i += 1)
			{
				var row = new TableRow(document);
				this.Rows.Add(row);

				for (var j = 0; j < columnCount; j += 1)
					row.Cells.Add(tableCellCreator?.Invoke(i, j) ?? new TableCell(document));
			}
		}

		public Table(DocumentModel document, int rowCount, int columnCount) : this(document, rowCount, columnCount, null)
		{
		}

		/// <summary>
		/// When createFormat is false the table keeps the document's default format data as it is
		/// and skips the TableFormat initialisation step.
		/// </summary>
		internal Table(DocumentModel document, bool createFormat) : base(document)
		{
			this.columnCollection = new TableColumnCollection();
			this.rowCollection = new TableRowCollection(this);
			this.formatData = document.bbks().aeou();

			if (createFormat)
				this.TableFormat.bdol();
		}

		/// <summary>
		/// Used by cloning: starts with empty rows and takes a copy of the template's column
		/// collection through bdoc().
		/// </summary>
		Table(DocumentModel document, Table template) : base(document)
		{
			this.columnCollection = new TableColumnCollection();
			this.rowCollection = new TableRowCollection(this);
			this.columnCollection = template.columnCollection.bdoc();
		}

		#endregion

		#region Internal

		/// <summary>
		/// Set when a cell's span changes inside this table; while it is set, grid columns, row
		/// indices and the column count are stale until RebuildGrid clears it.
		/// </summary>
		internal bool IsColumnsDirty() { return columnsDirty; }
		internal void SetColumnsDirty(bool value) { this.columnsDirty = value; }
		bool columnsDirty;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.Table; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			// The owning document is read from the format data, so every table depends on
			// formatData pointing at its document.
			get { return this.formatData.ajao(); }
		}

		public TableRowCollection Rows
		{
			get { return this.rowCollection; }
		}

		public TableColumnCollection Columns
		{
			get { return this.columnCollection; }
		}

		/// <summary>
		/// Created on first read, so reading Metadata never returns null; HasMetadata does not
		/// create it.
		/// </summary>
		public TableMetadata Metadata => this.metadataStore ??= new TableMetadata();

		internal void SetMetadata(TableMetadata value)
		{
			this.metadataStore = value;
		}

		/// <summary>
		/// False both when no metadata was ever created and when the stored metadata reports bdql()
		/// as true.
		/// </summary>
		internal bool HasMetadata()
		{
			return this.metadataStore != null && !this.metadataStore.bdql();
		}

		public TableFormat TableFormat
		{
			// Each read returns a new wrapper over this table, so changes made through it go to
			// formatData and are not held in the wrapper.
			get { return new TableFormat(this); }
			[param: AllowNull] set
			{
				// Null resets the table to the document's default format data rather than storing
				// null; a non-null value is applied into formatData by reference, then any format
				// revision is rebound to this table.
				if (value == null)
					this.formatData = this.Document.bbks().aeou();
				else
				{
					value.bdol(this, ref this.formatData);
					if (this.TableFormatRevision != null)
						this.TableFormatRevision.bdzi(this);
				}
			}
		}

		public TableFormatRevision TableFormatRevision
		{
			// The revision is rebound to this table through bdzi before it is returned, so a
			// caller always gets it attached to the current owner.
			get
			{
				if (this.TableFormat.bdot() != null)
					this.TableFormat.bdot().bdzi(this);
				return this.TableFormat.bdot();
			}
			set
			{
				if (value == null)
					this.TableFormat.bdol((TableFormatRevision) null);
				else
				{
					// Only format-change revisions are accepted; any other revision type throws
					// and names that type in the message.
					if (value.RevisionType != RevisionType.FormatChange)
						throw new InvalidOperationException(ResourceStrings.hug(-1415365400) + value.RevisionType);

					value.bdzi(this);
					value.bebt(this.Document);

					// A revision with no style inherits the table's current style, so accepting
					// the revision does not drop the style.
					if (value.TableFormat.Style == null)
						value.TableFormat.Style = this.TableFormat.Style;

					this.TableFormat.bdol(value);
				}
			}
		}

		public TableColumnCollectionRevision ColumnsRevision
		{
			get
			{
				if (this.columnsRevisionStore != null)
					this.columnsRevisionStore.bdzi(this);
				return this.columnsRevisionStore;
			}
			set
			{
				// Null clears the stored column revision; otherwise only a FormatChange revision
				// is stored, after it has been bound to this table.
				if (value == null)
					this.columnsRevisionStore = null;
				else
				{
					if (value.RevisionType != RevisionType.FormatChange)
						throw new InvalidOperationException(ResourceStrings.hug(-1415365826) + value.RevisionType);

					value.bdzi(this);
					this.columnsRevisionStore = value;
				}
			}
		}

		internal int GetRowCount() { return this.Rows.Count; }

		/// <summary>
		/// Rebuilds lazily: the grid is recomputed only when the dirty flag is set, and the stored
		/// count is returned otherwise.
		/// </summary>
		internal int GetColumnCount() {
			if (this.IsColumnsDirty())
				this.RebuildGrid();
			return this.cachedColumnCount;
		}

		internal void SetCachedColumnCount(int value) {
			this.cachedColumnCount = value;
		}

		#endregion

		#region Protected

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				// Shows Columns.Count, the size of the column collection, which can differ from
				// the grid width that RebuildGrid computes.
				return string.Format(CultureInfo.InvariantCulture, ResourceStrings.hug(-1415365774),
					base.DebuggerDisplay, this.Rows.Count, this.Columns.Count);
			}
		}

		#endregion

		#region Clone

		internal override Element __n2d3e6bdd2698f789ac7bc2f1(DocumentModel document)
		{
			return new Table(document, this);
		}

		public new Table Clone(bool cloneDescendants)
		{
			return (Table) base.Clone(cloneDescendants);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Collapses grid columns that no cell ends in. First, every cell's last grid column is
		/// marked with 1 in rightEdges. Then each run of unmarked entries, together with the marked
		/// entry that closes it, is renumbered to one merged index. For example, marks [0,1,0,0,1]
		/// become [0,0,1,1,1]. The inner scan always stops, because the highest index was marked by
		/// the cell that created it.
		/// </summary>
		internal void RecalculateColumnWidths()
		{
			var rightEdges = new List<int>();

			foreach (var row in this.Rows)
			{
				foreach (var cell in row.Cells)
				{
					var rightEdgeIndex = cell.GetGridColumn() + cell.ColumnSpan - 1;

					while (rightEdgeIndex >= rightEdges.Count)
						rightEdges.Add(0);

					rightEdges[rightEdgeIndex] = 1;
				}
			}

			var currentIndex = 0;

			for (var i = 0; i < rightEdges.Count;)
			{
				int j;

				for (j = 0; rightEdges[i + j] == 0; j += 1)
				{
				}

				j += 1;

				for (var k = 0; k < j; k += 1)
					rightEdges[i + k] = currentIndex;

				i += j;
				currentIndex += 1;
			}

			var cellsToChange = new List<KeyValuePair<TableCell, int>>();

			// A spanning cell's new span is its merged end index minus its merged start index plus
			// one: with the map above, a cell at grid 0 spanning 5 gets 1 - 0 + 1 = 2. Cells with
			// span 1 keep that span.
			foreach (var row in this.Rows)
			{
				foreach (var cell in row.Cells)
				{
					if (cell.ColumnSpan > 1)
					{
						var newColumnSpan = rightEdges[cell.GetGridColumn() + cell.ColumnSpan - 1] -
							rightEdges[cell.GetGridColumn()] + 1;

						if (newColumnSpan != cell.ColumnSpan)
							cellsToChange.Add(new KeyValuePair<TableCell, int>(cell, newColumnSpan));
					}
				}
			}

			// Spans are changed only after both loops, because each ColumnSpan change marks the
			// grid dirty and a later GetGridColumn would rebuild it with new spans halfway through
			// the old mapping.
			foreach (var cellsToChange2 in cellsToChange)
				cellsToChange2.Key.ColumnSpan = cellsToChange2.Value;

			// Each merged column's width is the sum of PreferredWidth over the grid columns mapped
			// to it, limited to the smaller of the two counts; the collection is then replaced
			// with these widths.
			if (this.Columns.Count > 0)
			{
				var widths = new List<double>();
				var i = 0;
				var numberOfColumns = M.Min(rightEdges.Count, this.Columns.Count);

				while (i < numberOfColumns)
				{
					var edge = rightEdges[i];
					var width = 0.0;

					for (; i < numberOfColumns && rightEdges[i] == edge; i += 1)
						width += this.Columns[i].PreferredWidth;

					widths.Add(width);
				}

				this.Columns.Clear();

				foreach (var width in widths)
					this.Columns.Add(new TableColumn(width));
			}
		}

		#endregion

		#region Overriden

		internal override IEnumerable<ElementType> __n08246e41cb94993fae07864a(
			ElementCollection owner)
		{
			// Only the row collection accepts children, and only rows; any other owner allows no
			// element types.
			if (ReferenceEquals(owner, this.rowCollection))
				yield return ElementType.TableRow;
		}

		/// <summary>
		/// Grid width is taken from the sum of spans in the first row; an empty table gets width 0.
		/// rightEdges here counts, per grid column, how many more rows a vertical merge still
		/// covers, with 1 meaning the column is free.
		/// </summary>
		internal void RebuildGrid()
		{
			var numberOfColumns = 0;

			if (this.Rows.Count > 0)
				foreach (var cell in this.Rows[0].Cells)
					numberOfColumns += cell.ColumnSpan;

			this.SetCachedColumnCount(numberOfColumns);

			var rightEdges = new int[numberOfColumns];

			for (var i = 0; i < numberOfColumns; i++)
				rightEdges[i] = 1;

			for (var rowNumber = 0; rowNumber < this.Rows.Count; rowNumber += 1)
			{
				var row = this.Rows[rowNumber];
				row.SetRowIndex(rowNumber);
				var columnIndex = 0;

				// Each cell is first marked unplaced with -1, then skips columns still covered
				// from rows above, decrementing their counters. For example, if row 0 has cell A
				// with RowSpan 2 at column 0, the first cell of row 1 skips column 0, whose
				// counter drops to 1, and lands at column 1. A cell with no free column left keeps
				// -1.
				foreach (var cell in row.Cells)
				{
					cell.SetGridColumn(-1);

					for (; columnIndex < numberOfColumns && rightEdges[columnIndex] > 1; columnIndex += 1)
						rightEdges[columnIndex] -= 1;

					if (columnIndex < numberOfColumns)
					{
						cell.SetGridColumn(columnIndex);

						for (var k = 0; k < cell.ColumnSpan && columnIndex < numberOfColumns; columnIndex += 1, k += 1)
							rightEdges[columnIndex] = cell.RowSpan;
					}
				}

				// Columns to the right of the row's last cell are still counted down, so merges
				// covering them end after the right number of rows.
				for (; columnIndex < numberOfColumns; columnIndex += 1)
				{
					if (rightEdges[columnIndex] > 1)
						rightEdges[columnIndex] -= 1;
				}
			}

			// Cleared last, so any call made during the rebuild still sees the flag as set.
			this.SetColumnsDirty(false);
		}

		#region Element interface implementation

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				yield return this.rowCollection;
			}
		}

		internal override void __n2d3e6bdd2698f789ac7bc2f1(ElementVisitor visitor)
		{
			visitor.__ncc1b6367a31d5f0b95cba339(this);
		}

		#endregion

		#region IFormatHost implementation

		bool IFormatSelector<TableFormatData>.__n3459ec4fbef0a29ef931a738<U>(Func<TableFormatData, U> selector, out U value)
		{
			return TableSelectHelper<U>.ajoj<U>(this, selector, out value);
		}

		TableFormatData IFormatAccessor<TableFormatData>.__n3af4fa9deeb3af3e657f7e83()
		{
			return this.formatData;
		}

		/// <summary>
		/// A null value falls back to the document's default format data, so formatData never
		/// becomes null through this accessor.
		/// </summary>
		void IFormatAccessor<TableFormatData>.__necc2a20c72fd35eb96e70965(TableFormatData value)
		{
			this.formatData = value ?? this.Document.bbks().aeou();
		}

		FormatCollection<TableFormatData> IFormatAccessor<TableFormatData>.__n139eb795734c57a2f7d92667()
		{
			return this.formatData.ajao().bbks().aeot();
		}

		#endregion

		#endregion
	}
}
