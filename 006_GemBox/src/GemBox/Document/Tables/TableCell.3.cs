using GemBox.Document.Tracking;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace GemBox.Document.Tables
{
    // Represents a table cell.
    public sealed class TableCell : Element, IContentElement, IBackgroundColored,
        FormatWrapper<CellFormatData>, IFormatHolder<CellFormatData>, IValueSelector<CellFormatData>
    {
        /// <summary>
        /// The cell's only child collection, and the one listed by Content and GetElementTypes.
        /// </summary>
        private BlockCollection blocks;
        private int rowSpan;
        private int columnSpan;
        /// <summary>
        /// Document reads the owning document from this data, so every setter shown replaces null
        /// with the document's default cell format instead of storing null.
        /// </summary>
        private CellFormatData cellFormat;
        /// <summary>
        /// Stays -1 until the owning table's grid assigns a column through SetColumnIndex.
        /// </summary>
        private int columnIndex;
        /// <summary>
        /// Not copied by CreateCopy, so a cloned cell starts without a tag.
        /// </summary>
        private object tagValue;

        #region Constructors

        // Initializes a new instance of the TableCell class with the specified DocumentModel object.
        public TableCell(DocumentModel document) : base(document)
        {
            rowSpan = 1;
            columnSpan = 1;
            columnIndex = -1;
            blocks = new BlockCollection(this);
            // From this point on, Document can be resolved through cellFormat.
            cellFormat = document.GetDefaultDocumentFormat().NewTableCellFormat();
        }

        // Initializes new TableCell with one Paragraph for each line of the given text.
        public TableCell(DocumentModel document, string text) : this(document)
        {
            // A null text leaves the cell with no blocks. StringSplitOptions.None keeps empty
            // entries, so blank lines also become paragraphs. For example, "a", two separators,
            // then "b" gives three paragraphs: "a", an empty one and "b".
            if (text != null)
                foreach (string s in text.Split(Separators.NewLines, StringSplitOptions.None))
                    blocks.Add(new Paragraph(document, s));
        }

        // Initializes new TableCell with collection of blocks.
        public TableCell(DocumentModel document, IEnumerable<Block> blocks) : this(document)
        {
            // Checked before anything is added, so a null sequence fails while the cell is still
            // empty.
            Validator.ThrowIfNull(blocks, "blocks");
            foreach (Block block in blocks)
                this.blocks.Add(block);
        }

        // Initializes new TableCell with collection of blocks.
        public TableCell(DocumentModel document, params Block[] blocks) : this(document, (IEnumerable<Block>)blocks)
        {
        }

        // Initializes new instance of TableCell by copying given cell and with reference to given document.
        private TableCell(DocumentModel document, TableCell cell) : base(document)
        {
            rowSpan = 1;
            columnSpan = 1;
            columnIndex = -1;
            blocks = new BlockCollection(this);
            // Only the spans are copied. Blocks start empty, and the column index stays -1 until a
            // table grid is calculated.
            this.rowSpan = cell.rowSpan;
            this.columnSpan = cell.columnSpan;
        }

        #endregion
        #region Properties

        // Gets or sets a temporary value associated with the table cell.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object Tag
        {
            get { return tagValue; }
            set { tagValue = value; }
        }

        // Gets the parent collection of the table cell if it has one, otherwise null.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public new TableCellCollection ParentCollection
        {
            // Null both when the cell is detached and when its parent collection is of another
            // type.
            get { return base.ParentCollection as TableCellCollection; }
        }

        // Gets the parent element to which this element belongs if it has one, otherwise null.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public new TableRow Parent
        {
            get { return base.Parent as TableRow; }
        }

        // Gets the ElementType of the element.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override ElementType ElementType
        {
            get { return ElementType.TableCell; }
        }

        // Gets the DocumentModel to which this element belongs.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DocumentModel Document
        {
            // The owner is taken from the format data, not from a separate field.
            get { return cellFormat.GetDocument(); }
        }

        // Gets the collection of child Blocks.
        public BlockCollection Blocks
        {
            get { return blocks; }
        }

        // Gets or sets the number of columns cells the current table cell spans.
        public int ColumnSpan
        {
            get { return columnSpan; }
            set
            {
                // A span counts cells, so 1 is the smallest value and means the cell is not
                // merged.
                if (value < 1)
                    throw new InvalidOperationException("Property value must be greater than or equal to 1.");

                // Column positions in the table depend on spans, so a change marks the table's
                // grid invalid. An unchanged value, or a cell that is not in a table, leaves the
                // grid alone.
                if (value != columnSpan && Parent != null && Parent.Parent != null)
                    Parent.Parent.SetGridInvalid(true);

                columnSpan = value;
            }
        }

        // Gets or sets the number of rows cells this table cell has merged.
        public int RowSpan
        {
            get { return rowSpan; }
            set
            {
                if (value < 1)
                    throw new InvalidOperationException("Property value must be greater than or equal to 1.");

                // Row spans also feed the grid, with the same invalidation rule as ColumnSpan.
                if (value != rowSpan && Parent != null && Parent.Parent != null)
                    Parent.Parent.SetGridInvalid(true);

                rowSpan = value;
            }
        }

        // Gets or sets the table cell format.
        public TableCellFormat CellFormat
        {
            // A new wrapper over this cell is built on every read.
            get { return new TableCellFormat(this); }
            [param: AllowNull]
            set
            {
                // Null resets the data to the document's default format, which also replaces any
                // revisions stored in the old format data.
                if (value == null)
                    this.cellFormat = this.Document.GetDefaultDocumentFormat().NewTableCellFormat();
                else
                {
                    // Revisions are kept inside the format data, so after the deep clone the
                    // copied ones are relinked to this cell.
                    value.DeepClone(this, ref this.cellFormat);
                    if (Revision != null)
                        Revision.LinkWith(this);
                    if (CellFormatRevision != null)
                        CellFormatRevision.LinkWith(this);
                }
            }
        }

        // Gets or sets the revision last time when table cell was inserted or deleted. Returns null if no such revision exist.
        public Revision Revision
        {
            get
            {
                // Linking on read makes the returned revision refer to this cell, even when the
                // format data was copied from another element.
                Revision rev = CellFormat.GetRevision();
                if (rev != null)
                    rev.LinkWith(this);
                return rev;
            }
            set
            {
                if (value == null)
                    CellFormat.SetRevision((Revision)null);
                else
                {
                    // The type is checked before linking, so a rejected revision is never linked
                    // to this cell.
                    if (value.RevisionType != RevisionType.Insert && value.RevisionType != RevisionType.Delete)
                        throw new InvalidOperationException("Revision type must be Insert or Delete, not " + value.RevisionType);

                    value.LinkWith(this);
                    CellFormat.SetRevision(value);
                }
            }
        }

        // Gets or sets the revision last time when table cell formatting was changed. Returns null if no such revision exist.
        public TableCellFormatRevision CellFormatRevision
        {
            get
            {
                TableCellFormatRevision rev = CellFormat.GetCellFormatRevision();
                if (rev != null)
                    rev.LinkWith(this);
                return rev;
            }
            set
            {
                if (value == null)
                    CellFormat.SetCellFormatRevision((TableCellFormatRevision)null);
                else
                {
                    if (value.RevisionType != RevisionType.FormatChange)
                        throw new InvalidOperationException("Revision type must be FormatChange, not " + value.RevisionType);

                    value.LinkWith(this);
                    // The revision also takes this cell's document, whatever document it was
                    // created in.
                    value.SetDocument(Document);
                    CellFormat.SetCellFormatRevision(value);
                }
            }
        }

        #endregion
        #region Methods

        // PUBLIC

        // Creates a new instance of TableCell by cloning it.
        public TableCell Clone(bool cloneDescendants)
        {
            // The cast holds because CreateCopy returns a TableCell.
            return (TableCell)base.Clone(cloneDescendants);
        }

        // INTERNAL

        // Gets the index of the row in which the current cell belongs, or -1 if the current cell is not in a table row.
        internal int GetRowIndex()
        {
            // Returns -1 when the cell is not in a row; otherwise returns the row's index, which
            // may trigger the table's grid calculation.
            if (Parent == null)
                return -1;
            return Parent.GetIndex();
        }

        // Gets the index of the column in which the current cell belongs.
        internal int GetColumnIndex()
        {
            // The grid is recalculated lazily here. A cell outside a table gets no recalculation
            // and returns the last stored value, which is -1 for a new cell.
            if (Parent != null && Parent.Parent != null && Parent.Parent.IsGridInvalid())
                Parent.Parent.CalculateGrid();
            return columnIndex;
        }

        // Sets the index of the column in which the current cell belongs.
        internal void SetColumnIndex(int value)
        {
            columnIndex = value;
        }

        // PROTECTED

        // Gets the string representation of the object.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override string DebuggerDisplay
        {
            get
            {
                // Spans are shown only for merged cells. InvariantCulture keeps the numbers
                // independent of the current culture.
                if (RowSpan != 1 || ColumnSpan != 1)
                    return string.Format(CultureInfo.InvariantCulture, "{0} - ColumnSpan: {1}, RowSpan: {2}",
                        base.DebuggerDisplay, ColumnSpan, RowSpan);

                return base.DebuggerDisplay;
            }
        }

        // INTERNAL

        // Clones the element and sets the given DocumentModel as owner of new element.
        internal override Element CreateCopy(DocumentModel document)
        {
            return new TableCell(document, this);
        }

        // Gets the ElementType collection of all elements in the ElementCollection.
        internal override IEnumerable<ElementType> GetElementTypes(ElementCollection collection)
        {
            // Lists the element types allowed in the blocks collection; any other collection
            // yields no types.
            if (object.ReferenceEquals(blocks, collection))
            {
                yield return ElementType.Paragraph;
                yield return ElementType.Table;
                yield return ElementType.TableOfEntries;
                yield return ElementType.BlockContentControl;
            }
            yield break;
        }

        // Gets the ElementCollection collection of all ElementCollection objects in the element.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get
            {
                yield return blocks;
            }
        }

        internal override void Accept(IElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion

        /// <summary>
        /// Attribute lookup is delegated to the shared ValueSelector logic.
        /// </summary>
        bool IValueSelector<CellFormatData>.TryGetAttribute<U>(Func<CellFormatData, U> valueFunction, out U attribute)
        {
            return ValueSelector<CellFormatData>.TryGetAttribute(this, valueFunction, out attribute);
        }
        CellFormatData IFormatHolder<CellFormatData>.GetMutableAttribute()
        {
            return cellFormat;
        }
        void IFormatHolder<CellFormatData>.SetMutableAttribute(CellFormatData value)
        {
            // Null falls back to the default format so that Document can always be read through
            // cellFormat.
            this.cellFormat = value ?? this.Document.GetDefaultDocumentFormat().NewTableCellFormat();
        }
        PartTracker<CellFormatData> IFormatHolder<CellFormatData>.GetPropertyUpdaters()
        {
            // The updaters come from the document's default format, not from this cell.
            return this.Document.GetDefaultDocumentFormat().GetTableCellFormatUpdaters();
        }

        Color IBackgroundColored.GetBackgroundColor()
        {
            return CellFormat.BackgroundColor;
        }
    }
}
