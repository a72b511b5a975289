/*
 * Defines a table row: an ordered cell collection with two separate sets of formatting data, row
 * format and row layout, plus tracked revisions. The row's index is written only by its table's
 * RebuildGrid and reads -1 until then. GetIndex rebuilds the table's grid first when the table is
 * marked dirty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GemBox.Document.Tracking;
#pragma warning disable 1591

namespace GemBox.Document.Tables
{
	/// <summary>
	/// The row keeps two format data objects: rowFormatData backs the public RowFormat and supplies
	/// Document, while rowLayoutData is reached only through the internal layout methods.
	/// </summary>
	public sealed class TableRow : Element, IContentElement, IFormatHost<TableRowFormatData>, IFormatHost<TableRowLayoutData>
	{
		TableCellCollection cellCollection;
		TableRowFormatData rowFormatData;
		TableRowLayoutData rowLayoutData;
		int rowIndex;
		object tag;

		#region Constructors

		/// <summary>
		/// A new row has no index (-1) and starts with the document's default row format and layout
		/// data.
		/// </summary>
		public TableRow(DocumentModel document) : base(document)
		{
			this.rowIndex = -1;
			this.cellCollection = new TableCellCollection(this);
			this.rowFormatData = document.bbks().aeow();
			this.rowLayoutData = document.bbks().aepc();
		}

		/// <summary>
		/// Cells are added in enumeration order; a null sequence is rejected by the argument check.
		/// </summary>
		public TableRow(DocumentModel document, IEnumerable<TableCell> cells) : this(document)
		{
			ArgumentChecks.arje(cells, ResourceStrings.hug(-1415366199));

			foreach (var cell in cells)
				this.cellCollection.Add(cell);
		}

		public TableRow(DocumentModel document, params TableCell[] cells) : this(document, (IEnumerable<TableCell>) cells)
		{
		}

		#endregion

		#region Public and internal

		/// <summary>
		/// Opaque per-row value stored and returned unchanged; nothing in this class reads it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TableRowCollection ParentCollection
		{
			get { return (TableRowCollection) base.ParentCollection; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Table Parent
		{
			get { return (Table) base.Parent; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.TableRow; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document
		{
			get { return this.rowFormatData.ajao(); }
		}

		public TableCellCollection Cells
		{
			get { return this.cellCollection; }
		}

		#region Formatting

		public TableRowFormat RowFormat
		{
			// Each read returns a new wrapper over this row.
			get { return new TableRowFormat(this); }
			[param: AllowNull] set
			{
				// Null resets to the document's default row format data; otherwise the format is
				// applied by reference and both stored revisions are rebound to this row.
				if (value == null)
					this.rowFormatData = this.Document.bbks().aeow();
				else
				{
					value.bdsa(this, ref this.rowFormatData);
					if (this.Revision != null)
						this.Revision.bdzi(this);
					if (this.RowFormatRevision != null)
						this.RowFormatRevision.bdzi(this);
				}
			}
		}

		#region Tracking

		public Revision Revision
		{
			// Stored inside the row format and rebound to this row before being returned.
			get
			{
				if (this.RowFormat.bdsf() != null)
					this.RowFormat.bdsf().bdzi(this);
				return this.RowFormat.bdsf();
			}
			set
			{
				if (value == null)
					this.RowFormat.bdsa((Revision) null);
				else
				{
					// Only Insert and Delete revisions are accepted; any other type throws and
					// names that type.
					if (value.RevisionType != RevisionType.Insert && value.RevisionType != RevisionType.Delete)
						throw new InvalidOperationException(ResourceStrings.hug(-1415366603) + value.RevisionType);

					value.bdzi(this);
					this.RowFormat.bdsa(value);
				}
			}
		}

		public TableRowFormatRevision RowFormatRevision
		{
			get
			{
				if (this.RowFormat.bdsa() != null)
					this.RowFormat.bdsa().bdzi(this);
				return this.RowFormat.bdsa();
			}
			set
			{
				if (value == null)
					this.RowFormat.bdsa((TableRowFormatRevision) null);
				else
				{
					// Only FormatChange revisions are accepted; the revision is bound to this row
					// and given the document through bebx before it is stored.
					if (value.RevisionType != RevisionType.FormatChange)
						throw new InvalidOperationException(ResourceStrings.hug(-1415366656) + value.RevisionType);

					value.bdzi(this);
					value.bebx(this.Document);
					this.RowFormat.bdsa(value);
				}
			}
		}

		#endregion

		#endregion

		#region Internal

		internal TableRowLayoutFormat GetLayoutFormat()
		{
			return new TableRowLayoutFormat(this);
		}

		/// <summary>
		/// Null resets the layout data to the document's default; otherwise the layout format is
		/// applied into rowLayoutData by reference.
		/// </summary>
		internal void SetLayoutFormat(TableRowLayoutFormat value)
		{
			if (value == null)
				this.rowLayoutData = this.Document.bbks().aepc();
			else
				value.awmo(this, ref this.rowLayoutData);
		}

		/// <summary>
		/// Rebuilds the parent table's grid first when it is dirty, so the index is current; a row
		/// with no table returns whatever was last stored, -1 if never set.
		/// </summary>
		internal int GetIndex() {
			if (this.Parent != null && this.Parent.IsColumnsDirty())
				this.Parent.RebuildGrid();
			return this.rowIndex;
		}

		internal void SetRowIndex(int value)
		{
			this.rowIndex = value;
		}

		/// <summary>
		/// True when no cell holds any block, and also for a row with no cells, since All on an
		/// empty sequence is true.
		/// </summary>
		internal bool AllCellsSatisfy() { return this.Cells.All(c => c.Blocks.Count == 0); }

		#endregion

		#endregion

		#region Clone

		/// <summary>
		/// Clone creation starts from a fresh row with default format and layout data.
		/// </summary>
		internal override Element __n2d3e6bdd2698f789ac7bc2f1(DocumentModel document)
		{
			return new TableRow(document);
		}

		public new TableRow Clone(bool cloneDescendants)
		{
			return (TableRow) base.Clone(cloneDescendants);
		}

		#endregion

		#region Overriden

		internal override IEnumerable<ElementType> __n08246e41cb94993fae07864a(
			ElementCollection owner)
		{
			// Only the cell collection accepts children, and only table cells.
			if (ReferenceEquals(owner, this.cellCollection))
				yield return ElementType.TableCell;
		}

		#region Element interface implementation

		IEnumerable<ElementCollection> IContentElement.Content
		{
			get { yield return this.cellCollection; }
		}

		internal override void __n2d3e6bdd2698f789ac7bc2f1(ElementVisitor visitor)
		{
			visitor.__ncc1b6367a31d5f0b95cba339(this);
		}

		#endregion

		#region Row format implementation

		bool IFormatSelector<TableRowFormatData>.__n3459ec4fbef0a29ef931a738<U>(
			Func<TableRowFormatData, U> selector, out U value)
		{
			return TableRowSelectHelper<U>.apva<U>(this,
				selector, out value);
		}

		TableRowFormatData IFormatAccessor<TableRowFormatData>.__n3af4fa9deeb3af3e657f7e83()
		{
			return this.rowFormatData;
		}

		void IFormatAccessor<TableRowFormatData>.__necc2a20c72fd35eb96e70965(TableRowFormatData value)
		{
			this.rowFormatData = value ?? this.Document.bbks().aeow();
		}

		FormatCollection<TableRowFormatData> IFormatAccessor<TableRowFormatData>.__n139eb795734c57a2f7d92667()
		{
			return this.rowFormatData.ajao().bbks().aeov();
		}

		#endregion

		#region Row layout implementation

		bool IFormatSelector<TableRowLayoutData>.__n3459ec4fbef0a29ef931a738<U>(
			Func<TableRowLayoutData, U> selector, out U value)
		{
			// Layout selection is answered directly by rowLayoutData, with no helper walk as the
			// row format uses.
			return this.rowLayoutData.__n3459ec4fbef0a29ef931a738<U>(selector, out value);
		}

		TableRowLayoutData IFormatAccessor<TableRowLayoutData>.__n3af4fa9deeb3af3e657f7e83()
		{
			return this.rowLayoutData;
		}

		/// <summary>
		/// A null value falls back to the document's default layout data, so rowLayoutData never
		/// becomes null through this accessor.
		/// </summary>
		void IFormatAccessor<TableRowLayoutData>.__necc2a20c72fd35eb96e70965(TableRowLayoutData value)
		{
			this.rowLayoutData = value ?? this.Document.bbks().aepc();
		}

		FormatCollection<TableRowLayoutData> IFormatAccessor<TableRowLayoutData>.__n139eb795734c57a2f7d92667()
		{
			// The layout collection is reached through the document stored in rowFormatData.
			return this.rowFormatData.ajao().bbks().aepb();
		}

		#endregion

		#endregion
	}
}
