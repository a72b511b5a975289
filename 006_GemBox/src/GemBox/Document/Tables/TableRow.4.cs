namespace GemBox.Document.Tables;

using System;
using System.Collections.Generic;
using System.Diagnostics;

using GemBox.Document;
using GemBox.Document.Tracking;

/// <summary>
/// Represents a row in a <see cref="Table"/>.
/// </summary>
public sealed class TableRow : Element, IFormatHolder<RowFormatData>, IFormatOwner<RowFormatData>, IFormatHolder<RowAttributeSet>, IFormatProjector<RowAttributeSet>, IFormatProjector<RowFormatData>, IFormatOwner<RowAttributeSet>, IContentElement
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TableCellCollection cells;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RowFormatData rowFormatContent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RowAttributeSet tableRowTrackedContentContent;

	/// <summary>
	/// Stays -1 until the owning table rebuilds its grid.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int rowIndex = -1;

	#endregion

	#region TableRow_Constructor_DocumentModel

	/// <summary>
	/// Initializes a new instance of the <see cref="TableRow"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	public TableRow(DocumentModel document)
		: base(document)
	{
		this.cells = new TableCellCollection(this);
		this.rowFormatContent = document.GetFormatCache().GetBlankRowFormat();
		// A row keeps two separate format sets: the row format and an attribute set. Each one
		// resets to its own blank value.
		this.tableRowTrackedContentContent = document.GetFormatCache().GetBlankRowAttributes();
	}

	#endregion

	#region TableRow_Constructor_DocumentModel_TableCell_Array

	/// <summary>
	/// Initializes a new instance of the <see cref="TableRow"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="cells">The cells.</param>
	public TableRow(DocumentModel document, params TableCell[] cells)
		: this(document, (IEnumerable<TableCell>)cells)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TableRow"/> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="cells">The cells.</param>
	public TableRow(DocumentModel document, IEnumerable<TableCell> cells)
		: this(document)
	{
		#region Preconditions

		if (cells == null)
			throw new ArgumentNullException(nameof(cells));

		#endregion

		foreach (var cell in cells)
			this.Cells.Add(cell);
	}

	#endregion

	#region ParentCollection

	/// <summary>
	/// Gets the collection that is a direct parent of this element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public new TableRowCollection ParentCollection
	{
		get { return (TableRowCollection)base.ParentCollection; }
	}

	#endregion

	#region Parent

	/// <summary>
	/// Gets the parent element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public new Table Parent
	{
		get { return (Table)base.Parent; }
	}

	#endregion

	#region ElementType

	/// <summary>
	/// Gets the type of the <see cref="Element"/>, Inline or Block.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
	{
		get { return ElementType.TableRow; }
	}

	#endregion

	#region Document

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override DocumentModel Document
	{
		// The owning document comes from the row format.
		get { return this.rowFormatContent.GetDocument(); }
	}

	#endregion

	#region Cells

	/// <summary>
	/// Gets the <see cref="TableCell"/> collection.
	/// </summary>
	public TableCellCollection Cells
	{
		get { return this.cells; }
	}

	#endregion

	#region RowFormat

	/// <summary>
	/// Gets or sets the <see cref="TableRowFormat"/> object that specifies look and layout of the current <see cref="TableRow"/>.
	/// </summary>
	public TableRowFormat RowFormat
	{
		get { return new TableRowFormat(this); }

		set
		{
			if (value == null)
			{
				this.rowFormatContent = this.Document.GetFormatCache().GetBlankRowFormat();
			}
			else
			{
				value.AddRef(this, ref this.rowFormatContent);

				// Both revisions are read through the new format and queued again so they follow
				// it.
				if (this.Revision != null)
				{
					this.Revision.QueueStyleUpdate(this);
				}

				if (this.RowFormatRevision != null)
				{
					this.RowFormatRevision.QueueStyleUpdate(this);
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
			return this.RowFormat.GetRevision();
		}

		set
		{
			if (value == null)
			{
				this.RowFormat.AddRef((GemBox.Document.Tracking.Revision)null);
			}
			else
			{
				#region Preconditions

				// Only insert and delete revisions are accepted here; format changes go through
				// RowFormatRevision.
				if (value.RevisionType != RevisionType.Insert
					&& value.RevisionType != RevisionType.Delete)
					throw new InvalidOperationException(
						Resources.RevisionTypeIsNotSupported + value.RevisionType);

				#endregion

				value.QueueStyleUpdate(this);
				this.RowFormat.AddRef(value);
			}
		}
	}

	#endregion

	#region RowFormatRevision

	public TableRowFormatRevision RowFormatRevision
	{
		get { return this.RowFormat.GetFormatChangeRevision(); }

		set
		{
			if (value == null)
			{
				this.RowFormat.AddRef((TableRowFormatRevision)null);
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
				value.SetDocument(this.Document);
				this.RowFormat.AddRef(value);
			}
		}
	}

	#endregion

	#region internal methods

	internal RowAttributeEditor GetAttributes()
	{
		// Each call returns a new editor over this row.
		return new RowAttributeEditor(this);
	}

	internal void SetAttributes(RowAttributeEditor value)
	{
		// Null resets to the document's blank attribute set.
		if (value == null)
		{
			this.tableRowTrackedContentContent = this.Document.GetFormatCache().GetBlankRowAttributes();
		}
		else
		{
			value.AddRef(this, ref this.tableRowTrackedContentContent);
		}
	}

	#endregion

	#region GetRowIndex

	/// <summary>
	/// Gets effective row index.
	/// </summary>
	/// <returns>
	/// Effective row index.
	/// </returns>
	internal int GetRowIndex()
	{
		// Rebuilds the table's grid first when layout is pending. A row outside a table returns
		// its last stored index.
		if (this.Parent != null && this.Parent.IsLayoutPending())
			this.Parent.RecalculateGrid();

		return this.rowIndex;
	}

	/// <summary>
	/// Sets row index.
	/// </summary>
	/// <param name="value">The value.</param>
	internal void SetRowIndex(int value)
	{
		this.rowIndex = value;
	}

	#endregion

	#region internal methods

	internal override Element CreateCopy(DocumentModel document)
	{
		// Creates a blank row; nothing is read from this instance here.
		return new TableRow(document);
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <param name="cloneDescendants"><c>true</c> to clone the whole element tree.</param>
	/// <returns>
	/// A new object that is a copy of this instance.
	/// </returns>
	public new TableRow Clone(bool cloneDescendants)
	{
		return (TableRow)base.Clone(cloneDescendants);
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
		// Cells are the only content type listed for a row.
		if (collection == this.Cells)
			yield return ElementType.TableCell;
	}

	#endregion

	#region Content

	IEnumerable<ElementCollection> IContentElement.Content
	{
		get
		{
			// Preserve order of sub-content.
			yield return this.Cells;
		}
	}

	#endregion

	#region AcceptVisitor

	internal override void AcceptVisitor(IElementVisitor visitor)
	{
		visitor.Visit(this);
	}

	#endregion

	#region IFormatHolder<RowFormatData> Members

	bool IFormatProjector<RowFormatData>.TryProject<U>(Func<RowFormatData, U> projection, out U value)
	{
		return RowFormatProjectionHelper<U>.TryProject<U>(this, projection, out value);
	}

	RowFormatData IFormatHolder<RowFormatData>.GetFormat()
	{
		return this.rowFormatContent;
	}

	void IFormatHolder<RowFormatData>.SetFormat(RowFormatData value)
	{
		this.rowFormatContent = value ?? this.Document.GetFormatCache().GetBlankRowFormat();
	}

	FormatCollection<RowFormatData> IFormatHolder<RowFormatData>.GetFormatCollection()
	{
		return this.rowFormatContent.GetDocument().GetFormatCache().GetRowFormats();
	}

	#endregion

	#region IFormatHolder<RowAttributeSet> Members

	bool IFormatProjector<RowAttributeSet>.TryProject<U>(Func<RowAttributeSet, U> projection, out U value)
	{
		// The attribute set answers projections itself, while the row format goes through
		// RowFormatProjectionHelper.
		return this.tableRowTrackedContentContent.TryProject<U>(projection, out value);
	}

	RowAttributeSet IFormatHolder<RowAttributeSet>.GetFormat()
	{
		return this.tableRowTrackedContentContent;
	}

	void IFormatHolder<RowAttributeSet>.SetFormat(RowAttributeSet value)
	{
		this.tableRowTrackedContentContent = value ?? this.Document.GetFormatCache().GetBlankRowAttributes();
	}

	FormatCollection<RowAttributeSet> IFormatHolder<RowAttributeSet>.GetFormatCollection()
	{
		// The attribute collection is found through the row format's document.
		return this.rowFormatContent.GetDocument().GetFormatCache().GetRowAttributeSets();
	}

	#endregion
}
