/*
 * Models a table row that holds a collection of cells and two format storages: one for row
 * properties and one for the table-section properties exposed through GetRowStyleFormat. Both
 * storages start from the document's format defaults, and assigning null through a setter or
 * SetItem resets them to those defaults. The row's Document is read from the row format storage.
 * GetIndexInTable recalculates the parent table's grid when spans have changed, then returns the
 * index stored by SetRowIndex. The revision properties check the revision type and pass the
 * revision data to the row format.
 */
namespace GemBox.Document.Tables
{
	using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using GemBox.Document;
using Tracking = GemBox.Document.Tracking;
using System.Linq;

	public sealed class TableRow : Element, IContentElement, IFormatSource<ShapeProperties>, IFormatSource<TableState>
	{
		private TableCellCollection mCells;
		private ShapeProperties mRowFormatStorage;
		private TableState mSectionFormatStorage;
		private int mIndex;
		private object mExtraData;

		public TableRow(DocumentModel document) : base(document)
		{
			// Stays -1 until the table grid assigns an index through SetRowIndex.
			mIndex = -1;
			mCells = new TableCellCollection(this);

			mRowFormatStorage = document.GetFormatDefaults().bxxm();
			mSectionFormatStorage = document.GetFormatDefaults().bxxs();
		}

		public TableRow(DocumentModel document, IEnumerable<TableCell> cells)
			: this(document)
		{
			// A null sequence throws before any cell is added. Cells are added in enumeration
			// order.
			ArgumentValidator.NotNull(cells, ResourceStrings.GetString(-1864916735));
			foreach (TableCell cell in cells)
			{
				mCells.Add(cell);
			}
		}

		/// <summary>
		/// Casting to IEnumerable selects the sequence constructor, so a params call with no
		/// arguments gives a row with no cells.
		/// </summary>
		public TableRow(DocumentModel document, params TableCell[] cells)
			: this(document, (IEnumerable<TableCell>)cells)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object ExtraData { get { return this.mExtraData; } set { this.mExtraData = value; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public new TableRowCollection ParentCollection { get { return (TableRowCollection) base.ParentCollection; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public new Table Parent { get { return (Table) base.Parent; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType { get { return ElementType.TableRow; } }
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document { get { return mRowFormatStorage.cgdz(); } }

		public TableCellCollection Cells { get { return mCells; } }

		public TableRowFormat RowFormat
		{
			get { return new TableRowFormat(this); }
			[param: AllowNull]
			set
			{
				// Null restores the default row properties. Otherwise the format assigns into the
				// storage by reference.
				if (value == null)
					mRowFormatStorage = this.Document.GetFormatDefaults().bxxm();
				else
					value.cnbp(this, ref mRowFormatStorage);
			}
		}

		public Tracking::Revision Revision
		{
			get
			{
				if (this.RowFormat.cnbm() == null)
					return null;
				else
					return new Tracking::Revision(this, RowFormat.cnbm());
			}
			set
			{
				// As with cells, rows accept only Insert or Delete revisions, and null clears the
				// revision.
				if (value == null)
				{
					this.RowFormat.cnbn(null);
				}
				else if (value.RevisionType != Tracking::RevisionType.Insert && value.RevisionType != Tracking::RevisionType.Delete)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1864916619) + value.RevisionType.ToString());
				}
				else
				{
					this.RowFormat.cnbn(value.cnkb());
				}
			}
		}

		public Tracking::TableRowFormatRevision RowFormatRevision
		{
			get
			{
				if (this.RowFormat.cnbc() == null)
					return null;
				else
					return new Tracking::TableRowFormatRevision(this, RowFormat.cnbc());
			}
			set
			{
				// Only FormatChange revisions are stored, and any other type throws.
				if (value == null)
				{
					RowFormat.cnbd(null);
				}
				else if (value.RevisionType != Tracking::RevisionType.FormatChange)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1864916646) + value.RevisionType.ToString());
				}
				else
				{
					RowFormat.cnbd(value.cnme());
				}
			}
		}

		internal TableBordersFormat GetRowStyleFormat()
		{
			return new TableBordersFormat(this);
		}

		internal void SetRowStyleFormat(TableBordersFormat value)
		{
			// Applies the same null-to-defaults rule as RowFormat, here to the section storage.
			if (value == null)
				mSectionFormatStorage = this.Document.GetFormatDefaults().bxxs();
			else
				value.AssignSource(this, ref mSectionFormatStorage);
		}

		internal int GetIndexInTable()
		{
			// Rebuilds the grid first when a cell span has changed, so the returned index matches
			// the current spans. A row outside a table returns whatever index was last set.
			if (Parent != null && Parent.IsColumnSpanDirty())
				Parent.RecalculateGrid();
			
			return mIndex;
		}

		internal void SetRowIndex(int index)
		{
			mIndex = index;
		}

		internal bool AreAllCellsEmpty()
		{
			// A row counts as empty when each cell's content text is blank after trimming and
			// every block in it is a paragraph with no inlines. A cell holding a nested table
			// makes the row non-empty, and a row with no cells returns true.
			return this.Cells.All(
				(cell) => {
					return string.IsNullOrEmpty(cell.Content.ToString()?.Trim()) &&
						cell.Blocks.All((block) => (block is Paragraph paragraph && paragraph.Inlines.Count == 0));
				});
		}

#region Overrides
		
		internal override Element CloneFor(DocumentModel document)
		{
			// The new row starts with default formats and no cells, and this method does not reuse
			// this row's storages.
			return new TableRow(document);
		}

		public new TableRow Clone(bool cloneDescendants)
		{
			return (TableRow) base.Clone(cloneDescendants);
		}
		
		internal override IEnumerable<ElementType> EnumerateElementTypes(ElementCollection collection)
		{
			// Only the Cells collection is a child container, and it holds only table cells.
			if (collection == this.mCells)
				yield return ElementType.TableCell;
		}

		IEnumerable<ElementCollection> IContentElement.Content { get {
			yield return this.mCells;
		}
	}
		
		internal override void Accept(ElementVisitor visitor)
		{
			visitor.__n284780ed306f8c02d88f2796(this);
		}

		bool ITryConverter<ShapeProperties>.TryMap<TOut>(Func<ShapeProperties, TOut> property, out TOut value)
		{
			// Row properties resolve through ElementFinder2, while the section properties below
			// are read directly from their storage.
			return ElementFinder2<TOut>.TryFind(this, property, out value);
		}

		ShapeProperties IFormatHolder<ShapeProperties>.GetItem()
		{
			return this.mRowFormatStorage;
		}

		void IFormatHolder<ShapeProperties>.SetItem(ShapeProperties value)
		{
			this.mRowFormatStorage = value ?? this.Document.GetFormatDefaults().bxxm();
		}

		StyleDescriptor<ShapeProperties> IFormatHolder<ShapeProperties>.__nb6c0f718c0a5b18e8e5542bb()
		{
			return this.mRowFormatStorage.cgdz().GetFormatDefaults().bxxl();
		}

		bool ITryConverter<TableState>.TryMap<TOut>(Func<TableState, TOut> property, out TOut value)
		{
			return this.mSectionFormatStorage.TryMap(property, out value);
		}

		TableState IFormatHolder<TableState>.GetItem()
		{
			return this.mSectionFormatStorage;
		}

		void IFormatHolder<TableState>.SetItem(TableState value)
		{
			this.mSectionFormatStorage = value ?? this.Document.GetFormatDefaults().bxxs();
		}

		StyleDescriptor<TableState> IFormatHolder<TableState>.__nb6c0f718c0a5b18e8e5542bb()
		{
			// The section descriptor is looked up through the document of the row format storage.
			return this.mRowFormatStorage.cgdz().GetFormatDefaults().bxxr();
		}
#endregion
	}
}
