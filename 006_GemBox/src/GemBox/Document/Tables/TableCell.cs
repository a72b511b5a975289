/*
 * Models a table cell that owns a collection of blocks, a row span and a column span, and a cell
 * format storage from which the cell also reads its document. The span setters mark the containing
 * table dirty. GetCellIndex and the row's index lookup then recalculate the table grid on demand
 * before returning the index stored by SetCellIndex. The format and revision properties wrap the
 * storage in a new TableCellFormat on each read, and assigning null resets the storage to the
 * document's format defaults. The explicit interface members pass that same storage to style
 * resolution and color lookup.
 */
namespace GemBox.Document.Tables
{
	using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using GemBox.Document;
using Tracking = GemBox.Document.Tracking;

	public sealed class TableCell : Element, IContentElement, IColorHolder
	{
		private BlockCollection mBlocks;
		private int mRowSpan;
		private int mColumnSpan;
		private CellStyleProperties mCellFormatStorage;
		private int mIndex;
		private object mExtraData;

		public TableCell(DocumentModel document)
			: base(document)
		{
			// A cell starts spanning one row and one column. An index of -1 means the grid has not
			// yet assigned a position through SetCellIndex.
			mColumnSpan = 1;
			mRowSpan = 1;
			mIndex = -1;

			mBlocks = new BlockCollection(this);
			// Document is read back from this storage, so it has to be set before anything uses
			// Document.
			mCellFormatStorage = document.GetFormatDefaults().bxxo();
		}
		
		public TableCell(DocumentModel document, string text) : this(document)
		{
			if (text != null)
			{
				// Each separator starts a new paragraph. StringSplitOptions.None keeps empty
				// pieces, so an empty string still gives one empty paragraph, and two adjacent
				// separators give an empty paragraph between the two texts. Null text leaves the
				// cell with no blocks.
				foreach (string paragraph in text.Split(Separators.TertiaryNames, StringSplitOptions.None))
				{
					mBlocks.Add(new Paragraph(document, paragraph));
				}
			}
		}

		public TableCell(DocumentModel document, IEnumerable<Block> blocks) : this(document)
		{
			// A null sequence is rejected before any block is added.
			ArgumentValidator.NotNull(blocks, ResourceStrings.GetString(-1864913770));
			foreach (var block in blocks)
				mBlocks.Add(block);
		}

		/// <summary>
		/// The cast selects the IEnumerable overload rather than calling this constructor again.
		/// </summary>
		public TableCell(DocumentModel document, params Block[] blocks) : this(document, (IEnumerable<Block>) blocks)
		{
		}

		/// <summary>
		/// Used by CloneFor. It copies only the row and column spans, while the blocks start empty
		/// and the index is reset to -1.
		/// </summary>
		private TableCell(DocumentModel document, TableCell original) : base(document)
		{
			this.mColumnSpan = 1;
			this.mRowSpan = 1;
			this.mIndex = -1;

			this.mBlocks = new BlockCollection(this);

			this.mColumnSpan = original.mColumnSpan;
			this.mRowSpan = original.mRowSpan;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object ExtraData { get { return this.mExtraData; } set { this.mExtraData = value; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public new TableCellCollection ParentCollection { get { return (TableCellCollection) base.ParentCollection; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public new TableRow Parent { get { return (TableRow) base.Parent; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType { get { return ElementType.TableCell; } }
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel Document { get { return mCellFormatStorage.cgdz(); } }

		public BlockCollection Blocks { get { return mBlocks; } }
		
		public int ColumnSpan
		{
			get { return mColumnSpan; }
			set
			{
				// A span of zero or less throws. A real change marks the owning table (the row's
				// parent) so that grid indices are recalculated on the next index lookup. A cell
				// outside a table skips the marking.
				if (value < 1)
					throw new InvalidOperationException(ResourceStrings.GetString(-1864913767));
				else if (value != mColumnSpan)
				{
					var table = (this.Parent?.Parent);
					if (table != null)
					{
						table.SetColumnSpanDirty(true);
					}
				}
				mColumnSpan = value;
			}
		}
		
		public int RowSpan
		{
			get { return mRowSpan; }
			set
			{
				// A row span change sets the same dirty flag that a column span change sets.
				if (value < 1)
					throw new InvalidOperationException(ResourceStrings.GetString(-1864913767));
				else if (value != mRowSpan)
				{
					var table = (this.Parent?.Parent);
					if (table != null)
					{
						table.SetColumnSpanDirty(true);
					}
				}
				mRowSpan = value;
			}
		}
				
		public TableCellFormat CellFormat
		{
			// Each read builds a new wrapper over this cell.
			get { return new TableCellFormat(this); }
			[param: AllowNull]
			set
			{
				// Null resets the storage to the document's default cell properties. Otherwise the
				// given format writes into the storage by reference, which can replace it.
				if (value == null)
					mCellFormatStorage = this.Document.GetFormatDefaults().bxxo();
				else
					value.cmuc(this, ref mCellFormatStorage);
			}
		}

		public Tracking::Revision Revision
		{
			get
			{
				if (this.CellFormat.cmup() == null)
					return null;
				else
					return new Tracking::Revision(this, CellFormat.cmup());
			}
			set
			{
				// Null clears the revision. Only Insert and Delete are accepted, and any other
				// type throws with its name appended to the message.
				if (value == null)
				{
					this.CellFormat.cmuq(null);
				}
				else if (value.RevisionType != Tracking::RevisionType.Insert && value.RevisionType != Tracking::RevisionType.Delete)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1864913688) + value.RevisionType.ToString());
				}
				else
				{
					this.CellFormat.cmuq(value.cnkb());
				}
			}
		}

		public Tracking::TableCellFormatRevision CellFormatRevision
		{
			get
			{
				if (this.CellFormat.cmur() == null)
					return null;
				else
					return new Tracking::TableCellFormatRevision(this, CellFormat.cmur());
			}
			set
			{
				// Only FormatChange revisions are allowed here, and null clears the current one.
				if (value == null)
				{
					CellFormat.cmus(null);
				}
				else if (value.RevisionType != Tracking::RevisionType.FormatChange)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1864916164) + value.RevisionType.ToString());
				}
				else
				{
					CellFormat.cmus(value.cnlx());
				}
			}
		}

		internal int GetRowIndex()
		{
			// Returns -1 for a cell that is not in a row.
			return Parent?.GetIndexInTable() ?? -1;
		}

		internal int GetCellIndex()
		{
			// The grid is recalculated only when a span change left the table dirty, so the call
			// stays cheap when nothing changed. A cell whose index was never set returns -1.
			var rowParent = Parent?.Parent;
			
			if (rowParent != null && rowParent.IsColumnSpanDirty())
				rowParent.RecalculateGrid();
			
			return mIndex;
		}

		internal void SetCellIndex(int index)
		{
			mIndex = index;
		}

#region Overrides
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay { get {
			// The spans appear in the debugger text only when either of them differs from 1.
			if (this.RowSpan != 1 || this.ColumnSpan != 1)
			{
				return String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864916110), base.DebuggerDisplay, this.ColumnSpan, this.RowSpan);
			}
			else
			{
				return base.DebuggerDisplay;
			}
		} }

		internal override Element CloneFor(DocumentModel document)
		{
			return new TableCell(document, this);
		}

		public new TableCell Clone(bool cloneDescendants)
		{
			return (TableCell) base.Clone(cloneDescendants);
		}
		
		internal override IEnumerable<ElementType> EnumerateElementTypes(ElementCollection collection)
		{
			// Only the Blocks collection accepts children, and only these four block types. Any
			// other collection yields nothing.
			if (collection == this.mBlocks)
			{
				yield return ElementType.Paragraph;
				yield return ElementType.Table;
				yield return ElementType.TableOfEntries;
				yield return ElementType.BlockContentControl;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content { get {
			yield return this.mBlocks;
		}
	}
		
		internal override void Accept(ElementVisitor visitor)
		{
			visitor.__n284780ed306f8c02d88f2796(this);
		}

		bool ITryConverter<CellStyleProperties>.TryMap<TOut>(Func<CellStyleProperties, TOut> property, out TOut value)
		{
			return ResolvingVisitor<TOut>.TryResolveValue(this, property, out value);
		}

		CellStyleProperties IFormatHolder<CellStyleProperties>.GetItem()
		{
			return this.mCellFormatStorage;
		}

		void IFormatHolder<CellStyleProperties>.SetItem(CellStyleProperties value)
		{
			// A null value falls back to the document defaults, so this setter never stores null.
			this.mCellFormatStorage = value ?? this.Document.GetFormatDefaults().bxxo();
		}

		StyleDescriptor<CellStyleProperties> IFormatHolder<CellStyleProperties>.__nb6c0f718c0a5b18e8e5542bb()
		{
			return this.mCellFormatStorage.cgdz().GetFormatDefaults().bxxn();
		}
		
		Color IColorHolder.GetColor()
		{
			// The cell's background color serves as its color for IColorHolder.
			return this.CellFormat.BackgroundColor;
		}
#endregion
	}
}
