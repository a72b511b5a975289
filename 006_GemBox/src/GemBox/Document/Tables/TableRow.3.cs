using GemBox.Document.Tracking;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
namespace GemBox.Document.Tables
{
    // Represents a row of cells inside the table.
    public sealed class TableRow : Element, IContentElement,
        FormatWrapper<RowFormatState>, IFormatHolder<RowFormatState>, IValueSelector<RowFormatState>,
        FormatWrapper<RowStyleData>, IFormatHolder<RowStyleData>, IValueSelector<RowStyleData>
    {
        private TableCellCollection cells;
        /// <summary>
        /// Document reads the owning document from this data, so setters replace null with the
        /// document's default row format.
        /// </summary>
        private RowFormatState rowFormat;
        /// <summary>
        /// Kept apart from rowFormat and resolved through its own IValueSelector. Null is likewise
        /// replaced by the default row style.
        /// </summary>
        private RowStyleData rowStyle;
        /// <summary>
        /// Stays -1 until the table's grid assigns an index through SetIndex.
        /// </summary>
        private int rowIndex;
        /// <summary>
        /// Not copied by CreateCopy.
        /// </summary>
        private object tagValue;

        #region Constructors

        // Initializes a new instance of the TableRow class with the specified DocumentModel object.
        public TableRow(DocumentModel document)
            : base(document)
        {
            rowIndex = -1;
            cells = new TableCellCollection(this);
            // Must be set before anything reads Document, which goes through rowFormat.
            rowFormat = document.GetDefaultDocumentFormat().NewTableRowFormat();
            rowStyle = document.GetDefaultDocumentFormat().NewRowStyle();
        }
        // Initializes a new instance of the TableRow class with the specified collection of table cells and DocumentModel object.
        public TableRow(DocumentModel document, IEnumerable<TableCell> cells)
            : this(document)
        {
            // Checked before anything is added, so a null sequence fails while the row is still
            // empty.
            Validator.ThrowIfNull(cells, "cells");
            foreach (TableCell cell in cells)
                this.cells.Add(cell);
        }

        // Initializes a new instance of the TableRow class with the specified array of TableCell objects.
        public TableRow(DocumentModel document, params TableCell[] cells)
            : this(document, (IEnumerable<TableCell>)cells)
        {
        }

        #endregion
        #region Properties

        // Gets or sets a temporary value associated with the table row.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object Tag
        {
            get { return tagValue; }
            set { tagValue = value; }
        }

        // Gets the parent collection of the table row if it has one, otherwise null.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public new TableRowCollection ParentCollection
        {
            get { return base.ParentCollection as TableRowCollection; }
        }

        // Gets the parent element to which this element belongs if it has one, otherwise null.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public new Table Parent
        {
            // Null when the row is detached or when its parent is not a Table.
            get { return base.Parent as Table; }
        }

        // Gets the ElementType of the element.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override ElementType ElementType
        {
            get { return ElementType.TableRow; }
        }

        // Gets the DocumentModel to which this element belongs.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DocumentModel Document
        {
            get { return rowFormat.GetDocument(); }
        }

        // Gets the collection of child TableCells.
        public TableCellCollection Cells
        {
            get { return cells; }
        }

        // Gets or sets the table row format.
        public TableRowFormat RowFormat
        {
            // A new wrapper over this row is built on every read.
            get { return new TableRowFormat(this); }
            [param: AllowNull]
            set
            {
                // Null resets the data to the default row format, which drops any revisions stored
                // in the old data.
                if (value == null)
                    this.rowFormat = this.Document.GetDefaultDocumentFormat().NewTableRowFormat();
                else
                {
                    // Revisions are kept inside the format data, so after the deep clone the
                    // copied ones are relinked to this row.
                    value.DeepClone(this, ref this.rowFormat);
                    if (Revision != null)
                        Revision.LinkWith(this);
                    if (RowFormatRevision != null)
                        RowFormatRevision.LinkWith(this);
                }
            }
        }

        // Gets or sets the revision last time when table row was inserted or deleted. Returns null if no such revision exist.
        public Revision Revision
        {
            get
            {
                // Linking on read makes the returned revision refer to this row, even when the
                // data came from another element.
                Revision rev = RowFormat.GetRevision();
                if (rev != null)
                    rev.LinkWith(this);
                return rev;
            }
            set
            {
                if (value == null)
                    RowFormat.SetRevision((Revision)null);
                else
                {
                    // The type is checked before linking, so a rejected revision is never linked
                    // to this row.
                    if (value.RevisionType != RevisionType.Insert && value.RevisionType != RevisionType.Delete)
                        throw new InvalidOperationException("Revision type must be Insert or Delete, not " + value.RevisionType);

                    value.LinkWith(this);
                    RowFormat.SetRevision(value);
                }
            }
        }

        // Gets or sets the revision last time when table row formatting was changed. Returns null if no such revision exist.
        public TableRowFormatRevision RowFormatRevision
        {
            get
            {
                TableRowFormatRevision rev = RowFormat.GetRowFormatRevision();
                if (rev != null)
                    rev.LinkWith(this);
                return rev;
            }
            set
            {
                if (value == null)
                    RowFormat.SetRowFormatRevision((TableRowFormatRevision)null);
                else
                {
                    if (value.RevisionType != RevisionType.FormatChange)
                        throw new InvalidOperationException("Revision type must be FormatChange, not " + value.RevisionType);

                    value.LinkWith(this);
                    // The revision takes this row's document, whatever document it was created in.
                    value.SetDocument(Document);
                    RowFormat.SetRowFormatRevision(value);
                }
            }
        }

        #endregion
        #region Methods

        // PUBLIC

        // Creates a new instance of TableRow by cloning it.
        public TableRow Clone(bool cloneDescendants)
        {
            // The cast holds because CreateCopy returns a TableRow.
            return (TableRow)base.Clone(cloneDescendants);
        }

        // INTERNAL

        // Gets the row style information.
        internal RowStyle GetRowStyle()
        {
            return new RowStyle(this);
        }
        // Sets the row style information.
        internal void SetRowStyle(RowStyle value)
        {
            // Null resets the data to the default row style instead of storing null.
            if (value == null)
            {
                this.rowStyle = this.Document.GetDefaultDocumentFormat().NewRowStyle();
                return;
            }
            value.DeepClone(this, ref this.rowStyle);
        }

        // Gets the row index of the current row.
        internal int GetIndex()
        {
            // The index is recalculated lazily when the table's grid is invalid. A detached row
            // returns the last stored value, which is -1 for a new row.
            if (Parent != null && Parent.IsGridInvalid())
                Parent.CalculateGrid();
            return rowIndex;
        }

        // Sets the row index of the current row.
        internal void SetIndex(int value)
        {
            rowIndex = value;
        }

        // INTERNAL

        // Clones the element and sets the given DocumentModel as owner of new element.
        internal override Element CreateCopy(DocumentModel document)
        {
            // Nothing is copied here. Format, style, cells and index all start from defaults in
            // the target document.
            return new TableRow(document);
        }

        // Gets the ElementType collection of all elements in the ElementCollection.
        internal override IEnumerable<ElementType> GetElementTypes(ElementCollection collection)
        {
            // Only the cells collection accepts children, and only table cells; any other
            // collection yields no types.
            if (object.ReferenceEquals(cells, collection))
            {
                yield return ElementType.TableCell;
            }
            yield break;
        }

        // Gets the ElementCollection collection of all ElementCollection objects in the element.
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get
            {
                yield return cells;
            }
        }

        internal override void Accept(IElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion

        bool IValueSelector<RowFormatState>.TryGetAttribute<U>(Func<RowFormatState, U> valueFunction, out U attribute)
        {
            // Row format values are resolved through RowSelector, whereas cells use ValueSelector.
            return RowSelector<RowFormatState>.TryGetAttribute(this, valueFunction, out attribute);
        }
        RowFormatState IFormatHolder<RowFormatState>.GetMutableAttribute()
        {
            return rowFormat;
        }
        void IFormatHolder<RowFormatState>.SetMutableAttribute(RowFormatState value)
        {
            // Null falls back to the default format so that Document stays readable.
            this.rowFormat = value ?? this.Document.GetDefaultDocumentFormat().NewTableRowFormat();
        }
        PartTracker<RowFormatState> IFormatHolder<RowFormatState>.GetPropertyUpdaters()
        {
            return this.Document.GetDefaultDocumentFormat().GetTableRowFormatUpdaters();
        }

        bool IValueSelector<RowStyleData>.TryGetAttribute<U>(Func<RowStyleData, U> valueFunction, out U attribute)
        {
            // Style lookup is delegated to the style data itself.
            return ((IValueSelector<RowStyleData>)rowStyle).TryGetAttribute(valueFunction, out attribute);
        }
        RowStyleData IFormatHolder<RowStyleData>.GetMutableAttribute()
        {
            return rowStyle;
        }
        void IFormatHolder<RowStyleData>.SetMutableAttribute(RowStyleData value)
        {
            // Uses the same null fallback as the row format.
            this.rowStyle = value ?? this.Document.GetDefaultDocumentFormat().NewRowStyle();
        }
        PartTracker<RowStyleData> IFormatHolder<RowStyleData>.GetPropertyUpdaters()
        {
            return this.Document.GetDefaultDocumentFormat().GetRowStyleUpdaters();
        }
    }
}
