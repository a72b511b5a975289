/*
 * Defines a table cell: a container of blocks with column and row spans, cell formatting and
 * tracked revisions. Changing a span while the cell sits in a row of a table sets that table's
 * dirty flag. Reading the cell's grid column or row index rebuilds the grid first if the flag is
 * set. The grid column stays -1 until a rebuild has placed the cell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GemBox.Document.Tracking;
#pragma warning disable 1591

namespace GemBox.Document.Tables
{
	/// <summary>
	/// A cell's content is held in blocks, its position in the table grid in gridColumn, and its
	/// formatting in cellFormatData, which also supplies its Document.
	/// </summary>
	public sealed class TableCell : Element, IContentElement, IColoredElement, IFormatHost<TableCellFormatData>
	{
		BlockCollection blocks;
		int rowSpan;
		int columnSpan;
		TableCellFormatData cellFormatData;
		int gridColumn;
		object tag;

		#region Constructors

		/// <summary>
		/// A new cell spans one row and one column and has no grid position (-1) until the owning
		/// table rebuilds its grid.
		/// </summary>
		public TableCell(DocumentModel document) : base(document)
		{
			this.rowSpan = 1;
			this.columnSpan = 1;
			this.gridColumn = -1;
			this.blocks = new BlockCollection(this);
			this.cellFormatData = document.bbks().aeoy();
		}

		/// <summary>
		/// Each line of the text becomes its own paragraph; null text leaves the cell empty, while
		/// an empty string still yields one empty paragraph because splitting "" returns a single
		/// empty element.
		/// </summary>
		public TableCell(DocumentModel document, string text) : this(document)
		{
			if (text != null)
			{
				foreach (var line in text.Split(TextSeparators.agcd, StringSplitOptions.None))
					this.blocks.Add(new Paragraph(document, line));
			}
		}

		public TableCell(DocumentModel document, IEnumerable<Block> blocks) : this(document)
		{
			ArgumentChecks.arje(blocks, ResourceStrings.hug(-1415365804));

			foreach (var block in blocks)
				this.blocks.Add(block);
		}

		public TableCell(DocumentModel document, params Block[] blocks)
			: this(document, (IEnumerable<Block>) blocks)
		{
		}

		/// <summary>
		/// Clone constructor: copies only the two spans from the template; the new cell starts with
		/// no blocks and no grid position.
		/// </summary>
		TableCell(DocumentModel document, TableCell template) : base(document)
		{
			this.rowSpan = 1;
			this.columnSpan = 1;
			this.gridColumn = -1;
			this.blocks = new BlockCollection(this);
			this.rowSpan = template.rowSpan;
			this.columnSpan = template.columnSpan;
		}

		#endregion

		#region Public and internal

		/// <summary>
		/// Opaque per-cell value stored and returned unchanged; nothing in this class reads it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TableCellCollection ParentCollection
		{
			get { return (TableCellCollection) base.ParentCollection; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TableRow Parent
		{
			get { return (TableRow) base.Parent; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.TableCell; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get { return this.cellFormatData.ajao(); }
		}

		public BlockCollection Blocks
		{
			get { return this.blocks; }
		}

		/// <summary>
		/// Values below 1 throw. A real change on a cell that is in a row of a table marks the
		/// table dirty, so grid columns are recomputed on the next read; setting the same value
		/// does nothing to the table.
		/// </summary>
		public int ColumnSpan
		{
			get { return this.columnSpan; }
			set
			{
				if (value < 1)
					throw new InvalidOperationException(ResourceStrings.hug(-1415365823));

				if (value != this.columnSpan && this.Parent?.Parent != null)
					this.Parent.Parent.SetColumnsDirty(true);

				this.columnSpan = value;
			}
		}

		/// <summary>
		/// Same rules as ColumnSpan: at least 1, and a real change inside a table marks the grid
		/// dirty, since RebuildGrid uses row spans to skip covered columns in later rows.
		/// </summary>
		public int RowSpan
		{
			get { return this.rowSpan; }
			set
			{
				if (value < 1)
					throw new InvalidOperationException(ResourceStrings.hug(-1415365823));

				if (value != this.rowSpan && this.Parent?.Parent != null)
					this.Parent.Parent.SetColumnsDirty(true);

				this.rowSpan = value;
			}
		}

		#region Formatting

		public TableCellFormat CellFormat
		{
			// Returns a new wrapper on each read; the data lives in cellFormatData.
			get { return new TableCellFormat(this); }
			[param: AllowNull] set
			{
				// Null resets to the document's default cell format data. Otherwise the format is
				// applied by reference, and both the insert/delete revision and the format
				// revision are rebound to this cell.
				if (value == null)
					this.cellFormatData = this.Document.bbks().aeoy();
				else
				{
					value.bdmf(this, ref this.cellFormatData);
					if (this.Revision != null)
						this.Revision.bdzi(this);
					if (this.CellFormatRevision != null)
						this.CellFormatRevision.bdzi(this);
				}
			}
		}

		Color IColoredElement.__n62eb185d1ffab453dc72e6fb()
		{
			return this.CellFormat.BackgroundColor;
		}

		#region Tracking

		public Revision Revision
		{
			// Stored inside the cell format and rebound to this cell before being returned.
			get
			{
				if (this.CellFormat.bdmr() != null)
					this.CellFormat.bdmr().bdzi(this);
				return this.CellFormat.bdmr();
			}
			set
			{
				if (value == null)
					this.CellFormat.bdmf((Revision) null);
				else
				{
					// Only Insert and Delete revisions are accepted here; format changes go
					// through CellFormatRevision.
					if (value.RevisionType != RevisionType.Insert && value.RevisionType != RevisionType.Delete)
						throw new InvalidOperationException(ResourceStrings.hug(-1415365742) + value.RevisionType);

					value.bdzi(this);
					this.CellFormat.bdmf(value);
				}
			}
		}

		public TableCellFormatRevision CellFormatRevision
		{
			get
			{
				// Rebinds the stored format-change revision to this cell before it is returned.
				if (this.CellFormat.bdms() != null)
					this.CellFormat.bdms().bdzi(this);
				return this.CellFormat.bdms();
			}
			set
			{
				if (value == null)
					this.CellFormat.bdmf((TableCellFormatRevision) null);
				else
				{
					// Only FormatChange revisions are accepted; the revision is bound to this cell
					// and given the document through bebo before it is stored in the format.
					if (value.RevisionType != RevisionType.FormatChange)
						throw new InvalidOperationException(ResourceStrings.hug(-1415365634) + value.RevisionType);

					value.bdzi(this);
					value.bebo(this.Document);
					this.CellFormat.bdmf(value);
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Returns -1 for a cell with no row; otherwise it returns the row's index, which may
		/// trigger a grid rebuild.
		/// </summary>
		internal int GetRowIndex() {
			return this.Parent == null ? -1 : this.Parent.GetIndex();
		}

		/// <summary>
		/// Returns -1 until a rebuild places the cell, and also when the cell falls beyond the grid
		/// width taken from the first row.
		/// </summary>
		internal int GetGridColumn() {
			if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent.IsColumnsDirty())
				this.Parent.Parent.RebuildGrid();
			return this.gridColumn;
		}

		internal void SetGridColumn(int value)
		{
			this.gridColumn = value;
		}

		#endregion

		#region Protected

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				// Spans are shown only for merged cells; a 1 by 1 cell shows the base text alone.
				if (this.RowSpan != 1 || this.ColumnSpan != 1)
					return string.Format(CultureInfo.InvariantCulture, ResourceStrings.hug(-1415366088),
						base.DebuggerDisplay, this.ColumnSpan, this.RowSpan);

				return base.DebuggerDisplay;
			}
		}

		#endregion

		#region Clone

		internal override Element __n2d3e6bdd2698f789ac7bc2f1(DocumentModel document)
		{
			return new TableCell(document, this);
		}

		public new TableCell Clone(bool cloneDescendants)
		{
			return (TableCell) base.Clone(cloneDescendants);
		}

		#endregion

		#region Overriden

		internal override IEnumerable<ElementType> __n08246e41cb94993fae07864a(
			ElementCollection owner)
		{
			// A cell may hold paragraphs, nested tables, tables of entries and block content
			// controls; other owners accept nothing.
			if (ReferenceEquals(owner, this.blocks))
			{
				yield return ElementType.Paragraph;
				yield return ElementType.Table;
				yield return ElementType.TableOfEntries;
				yield return ElementType.BlockContentControl;
			}
		}

		#region Element interface implementation

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get { yield return this.blocks; }
		}

		internal override void __n2d3e6bdd2698f789ac7bc2f1(ElementVisitor visitor)
		{
			visitor.__ncc1b6367a31d5f0b95cba339(this);
		}

		#endregion

		#region IFormatHost implementation

		bool IFormatSelector<TableCellFormatData>.__n3459ec4fbef0a29ef931a738<U>(
			Func<TableCellFormatData, U> selector, out U value)
		{
			return TableCellSelectHelper<U>.wjd<U>(this, selector,
				out value);
		}

		TableCellFormatData IFormatAccessor<TableCellFormatData>.__n3af4fa9deeb3af3e657f7e83()
		{
			return this.cellFormatData;
		}

		/// <summary>
		/// A null value falls back to the document's default cell format data, so cellFormatData
		/// never becomes null through this accessor.
		/// </summary>
		void IFormatAccessor<TableCellFormatData>.__necc2a20c72fd35eb96e70965(TableCellFormatData value)
		{
			this.cellFormatData = value ?? this.Document.bbks().aeoy();
		}

		FormatCollection<TableCellFormatData> IFormatAccessor<TableCellFormatData>.__n139eb795734c57a2f7d92667()
		{
			return this.cellFormatData.ajao().bbks().aeox();
		}

		#endregion

		#endregion
	}
}
