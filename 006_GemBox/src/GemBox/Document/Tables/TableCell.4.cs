namespace GemBox.Document.Tables;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using GemBox.Document;
using GemBox.Document.Tracking;

/// <summary>
/// Represents a cell in a table in the document.
/// </summary>
public sealed class TableCell : Element, IFormatHolder<CellFormatDefinition>, IFormatOwner<CellFormatDefinition>, IFormatProjector<CellFormatDefinition>, IContentElement, IBackgroundColorProvider
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BlockCollection blocks;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CellFormatDefinition cellFormatContent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int rowSpan = 1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int columnSpan = 1;

	/// <summary>
	/// Stays -1 until the grid is rebuilt. It is also -1 after a rebuild if the row has no free
	/// grid column left for this cell.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int columnStartIndex = -1;

	#endregion

	#region TableCell_Constructor_content_DocumentModel

	/// <summary>
	/// Initializes a new instance of the <see cref="TableCell"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	public TableCell(DocumentModel document)
		: base(document)
	{
		this.blocks = new BlockCollection(this);
		this.cellFormatContent = document.GetFormatCache().GetBlankCellFormat();
	}

	#endregion

	#region TableCell_Constructor_content_DocumentModel_Block_Array

	/// <summary>
	/// Initializes a new instance of the <see cref="TableCell"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="blocks">The blocks.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentNullException"><paramref name="blocks"/> is <c>null</c>.</exception>
	public TableCell(DocumentModel document, params Block[] blocks)
		: this(document, (IEnumerable<Block>)blocks)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TableCell"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="blocks">The blocks.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
	/// <exception cref="ArgumentNullException"><paramref name="blocks"/> is <c>null</c>.</exception>
	public TableCell(DocumentModel document, IEnumerable<Block> blocks)
		: this(document)
	{
		#region Preconditions

		if (blocks == null)
			throw new ArgumentNullException(nameof(blocks));

		#endregion

		foreach (var block in blocks)
			this.Blocks.Add(block);
	}

	#endregion

	#region Private Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="TableCell"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="source">The source.</param>
	private TableCell(DocumentModel document, TableCell source)
		: base(document)
	{
		this.blocks = new BlockCollection(this);
		// Spans are copied, but the column index is not: it is recomputed from the copy's place in
		// a table. Blocks start empty.
		this.rowSpan = source.rowSpan;
		this.columnSpan = source.columnSpan;
	}

	#endregion

	#region ParentCollection

	/// <summary>
	/// Gets the collection that is a direct parent of this element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public new TableCellCollection ParentCollection
	{
		get { return (TableCellCollection)base.ParentCollection; }
	}

	#endregion

	#region Parent

	/// <summary>
	/// Gets the parent element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public new TableRow Parent
	{
		get { return (TableRow)base.Parent; }
	}

	#endregion

	#region ElementType

	/// <summary>
	/// Gets the type of the <see cref="Element"/>, Inline or Block.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
	{
		get { return ElementType.TableCell; }
	}

	#endregion

	#region Document

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override DocumentModel Document
	{
		// The owning document comes from the cell format.
		get { return this.cellFormatContent.GetDocument(); }
	}
	#endregion

	#region Blocks

	/// <summary>
	/// Gets the <see cref="Block"/> collection.
	/// </summary>
	public BlockCollection Blocks
	{
		get { return this.blocks; }
	}

	#endregion

	#region ColumnSpan

	/// <summary>
	/// Gets or sets the number of columns for which the <see cref="TableCell"/> applies (the horizontal span).
	/// </summary>
	public int ColumnSpan
	{
		get { return this.columnSpan; }

		set
		{
			#region Preconditions

			// A span below 1 throws InvalidOperationException rather than
			// ArgumentOutOfRangeException.
			if (value < 1)
				throw new InvalidOperationException(Resources.ValueMustBePositive);

			#endregion

			// Only a real change, on a cell in a row inside a table, marks the grid stale. A
			// detached cell is placed later, when its insertion into a row's collection marks the
			// table.
			if (value != this.columnSpan && this.Parent != null && this.Parent.Parent != null)
				this.Parent.Parent.SetLayoutPending(true);

			this.columnSpan = value;
		}
	}

	#endregion

	#region RowSpan

	/// <summary>
	/// Gets or sets the number of rows for which the <see cref="TableCell"/> applies (the vertical span).
	/// </summary>
	public int RowSpan
	{
		get { return this.rowSpan; }

		set
		{
			#region Preconditions

			if (value < 1)
				throw new InvalidOperationException(Resources.ValueMustBePositive);

			#endregion

			// Same rule as ColumnSpan. Vertical spans feed the row-by-row occupancy count in
			// RecalculateGrid.
			if (value != this.rowSpan && this.Parent != null && this.Parent.Parent != null)
				this.Parent.Parent.SetLayoutPending(true);

			this.rowSpan = value;
		}
	}

	#endregion

	#region CellFormat

	/// <summary>
	/// Gets or sets the <see cref="TableCellFormat"/> object that specifies look and layout of the current TableCell.
	/// </summary>
	public TableCellFormat CellFormat
	{
		get { return new TableCellFormat(this); }

		set
		{
			if (value == null)
			{
				// Null resets to the document's blank cell format.
				this.cellFormatContent = this.Document.GetFormatCache().GetBlankCellFormat();
			}
			else
			{
				value.AddRef(this, ref this.cellFormatContent);

				// Both revisions are read through the new format and queued again so they follow
				// it.
				if (this.Revision != null)
				{
					this.Revision.QueueStyleUpdate(this);
				}

				if (this.CellFormatRevision != null)
				{
					this.CellFormatRevision.QueueStyleUpdate(this);
				}
			}
		}
	}

	#endregion

	#region Revision

	public GemBox.Document.Tracking.Revision Revision
	{
		get
		{
			return this.CellFormat.GetRevision();
		}

		set
		{
			if (value == null)
			{
				this.CellFormat.AddRef((GemBox.Document.Tracking.Revision)null);
			}
			else
			{
				#region Preconditions

				// Only insert and delete revisions are accepted here; format changes go through
				// CellFormatRevision.
				if (value.RevisionType != RevisionType.Insert
					&& value.RevisionType != RevisionType.Delete)
					throw new InvalidOperationException(
						Resources.RevisionTypeIsNotSupported + value.RevisionType);

				#endregion

				value.QueueStyleUpdate(this);
				this.CellFormat.AddRef(value);
			}
		}
	}

	#endregion

	#region CellFormatRevision

	public TableCellFormatRevision CellFormatRevision
	{
		get { return this.CellFormat.GetFormatChangeRevision(); }

		set
		{
			if (value == null)
			{
				this.CellFormat.AddRef((TableCellFormatRevision)null);
			}
			else
			{
				#region Preconditions

				// Only format-change revisions are accepted here.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException(
						Resources.RevisionTypeIsNotSupported + value.RevisionType);

				#endregion

				value.QueueStyleUpdate(this);
				value.InitOwnerDocument(this.Document);
				this.CellFormat.AddRef(value);
			}
		}
	}

	#endregion

	#region internal methods

	#region GetRowIndex

	/// <summary>
	/// Gets effective index of the parent row.
	/// </summary>
	/// <returns>
	/// Effective index of the parent row.
	/// </returns>
	internal int GetRowIndex()
	{
		// A cell that is not in a row has no row index and returns -1.
		if (this.Parent == null)
			return -1;

		return this.Parent.GetRowIndex();
	}

	#endregion

	#region GetColumnIndex

	internal int GetColumnIndex()
	{
		// Rebuilds the grid lazily before reading, but only when the cell sits in a row inside a
		// table. Otherwise the last stored index, or -1, is returned.
		if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent.IsLayoutPending())
			this.Parent.Parent.RecalculateGrid();

		return this.columnStartIndex;
	}

	/// <summary>
	/// Sets column start index.
	/// </summary>
	/// <param name="value">The value.</param>
	internal void SetColumnIndex(int value)
	{
		this.columnStartIndex = value;
	}

	#endregion

	#endregion

	#region DebuggerDisplay

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override string DebuggerDisplay
	{
		get
		{
			if (this.RowSpan != 1 || this.ColumnSpan != 1)
			{
				return string.Format(CultureInfo.InvariantCulture,
					"{0}, ColumnSpan = {1}, RowSpan = {2}", base.DebuggerDisplay, this.ColumnSpan, this.RowSpan);
			}
			else
			{
				return base.DebuggerDisplay;
			}
		}
	}

	#endregion

	#region Clone

	internal override Element CreateCopy(DocumentModel document)
	{
		return new TableCell(document, this);
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <param name="cloneDescendants"><c>true</c> to clone the whole element tree.</param>
	/// <returns>
	/// A new object that is a copy of this instance.
	/// </returns>
	public new TableCell Clone(bool cloneDescendants)
	{
		return (TableCell)base.Clone(cloneDescendants);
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
		// These are the block types listed for a cell's content, including nested tables.
		if (collection == this.Blocks)
		{
			yield return ElementType.Paragraph;
			yield return ElementType.Table;
			yield return ElementType.TableOfEntries;
			yield return ElementType.BlockContentControl;
		}
	}

	#endregion

	#region Content

	IEnumerable<ElementCollection> IContentElement.Content
	{
		get
		{
			// Preserve order of sub-content.
			yield return this.Blocks;
		}
	}

	#endregion

	#region AcceptVisitor

	internal override void AcceptVisitor(IElementVisitor visitor)
	{
		visitor.Visit(this);
	}

	#endregion

	#region IFormatProjector<CellFormatDefinition> Members

	bool IFormatProjector<CellFormatDefinition>.TryProject<U>(Func<CellFormatDefinition, U> projection, out U value)
	{
		return CellFormatProjectionHelper<U>.TryProject<U>(this, projection, out value);
	}

	#endregion

	#region IFormatHolder<CellFormatDefinition> Members

	CellFormatDefinition IFormatHolder<CellFormatDefinition>.GetFormat()
	{
		return this.cellFormatContent;
	}

	void IFormatHolder<CellFormatDefinition>.SetFormat(CellFormatDefinition value)
	{
		// Null maps to the blank cell format.
		cellFormatContent = value ?? this.Document.GetFormatCache().GetBlankCellFormat();
	}

	FormatCollection<CellFormatDefinition> IFormatHolder<CellFormatDefinition>.GetFormatCollection()
	{
		return this.cellFormatContent.GetDocument().GetFormatCache().GetCellFormats();
	}

	#endregion

	#region IBackgroundColorProvider Members

	Color IBackgroundColorProvider.GetBackgroundColor()
	{
		return this.CellFormat.BackgroundColor;
	}

	#endregion
}
