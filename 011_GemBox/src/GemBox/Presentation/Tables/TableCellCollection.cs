/*
 * Holds the cells of one table row and republishes the collection operations of its base classes
 * under public names. Each member marked new casts this to Collection<TableCell> or
 * TableElementCollection<TableCell> and calls the hidden member there, so the ownership rules in
 * TableElementCollection still apply. New cells are created for the document that owns the frame
 * of the row's table. Changes reported through OnChange are passed on to that table when the row
 * belongs to one.
 */
using GemBox.DrawingML;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a list of all cells in a <see cref="TableRow"/> object.
    /// </summary>
    public sealed class TableCellCollection : TableElementCollection<TableCell>
    {
        /// <summary>
        /// The owning row, set once at construction. Table, TextContent and InsertNew all reach the
        /// table and the document through it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TableRow parent;

        internal TableCellCollection(TableRow parent)
        {
            this.parent = parent;
        }

        internal TableRow GetRow()
        {
            return this.parent;
        }

        /// <summary>
        /// Gets the text content of the table row. For more information see <see cref="TextRange"/>.
        /// </summary>
        public TextRange TextContent
        {
            get
            {
                // A new TextRange is built on every read. Both ends are positions on the row that
                // differ only in their second argument.
                return new TextRange(new TextPosition((ContentNode2)this.GetRow(), false, true), new TextPosition((ContentNode2)this.GetRow(), true, true));
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override Table Table
        {
            // Cells keep no link to the table themselves. The table is found through the parent
            // row, so it is null while that row is not in a table.
            get { return this.GetRow().Table; }
        }

        protected override TableCell CloneItem(TableCell source, SlideObject destinationSlide, CloneContext context)
        {
            // Columns are rebuilt from their width, but a cell clones itself through CloneCore,
            // using the destination slide and the context.
            return source.CloneCore(destinationSlide, context);
        }

        public new int Count
        {
            // The cast makes the call bind to the hidden base member. Calling Count on this would
            // select this property again and recurse without end. The same holds for every new
            // member below.
            get { return ((Collection<TableCell>)this).Count; }
        }

        public new TableCell this[int index]
        {
            get { return ((Collection<TableCell>)this)[index]; }
            set { ((Collection<TableCell>)this)[index] = value; }
        }

        public new void Insert(int index, TableCell item)
        {
            ((Collection<TableCell>)this).Insert(index, item);
        }

        public new void Add(TableCell item)
        {
            ((Collection<TableCell>)this).Add(item);
        }

        public new void RemoveAt(int index)
        {
            ((Collection<TableCell>)this).RemoveAt(index);
        }

        public new bool Contains(TableCell item)
        {
            return ((Collection<TableCell>)this).Contains(item);
        }

        public new int IndexOf(TableCell item)
        {
            return ((Collection<TableCell>)this).IndexOf(item);
        }

        public new bool Remove(TableCell item)
        {
            return ((Collection<TableCell>)this).Remove(item);
        }

        public new void Clear()
        {
            ((Collection<TableCell>)this).Clear();
        }

        public new IEnumerator<TableCell> GetEnumerator()
        {
            return ((Collection<TableCell>)this).GetEnumerator();
        }

        public new TableCell InsertClone(int index, TableCell source, CloneContext context)
        {
            // The TableElementCollection version checks that the context's source and destination
            // presentations match those of the source cell and of this row's table, and throws
            // ArgumentException before cloning if either does not.
            return ((TableElementCollection<TableCell>)this).InsertClone(index, source, context);
        }

        public new TableCell InsertClone(int index, TableCell source)
        {
            return ((TableElementCollection<TableCell>)this).InsertClone(index, source);
        }

        public new TableCell AddClone(TableCell source, CloneContext context)
        {
            return ((TableElementCollection<TableCell>)this).AddClone(source, context);
        }

        public new TableCell AddClone(TableCell source)
        {
            return ((TableElementCollection<TableCell>)this).AddClone(source);
        }

        /// <summary>
        /// Inserts a new cell in current collection at the specified <paramref name="index"/>.
        /// </summary>
        /// <inheritdoc cref="TableCell.DocumentElements" select="example"/>
        /// <inheritdoc cref="TableCell.DocumentElements" path="/remarks"/>
        public TableCell InsertNew(int index)
        {
            // A missing link anywhere in the chain, such as a row outside a table or a table
            // without a frame, gives null and leads to the exception below.
            var document = this.GetRow()?.Table?.Frame?.GetOwnerDocument();
            if (document == null)
                throw new InvalidOperationException(StringTable.GetString(-1061154037));
            var newTableCell = new TableCell(document);
            // The cell is placed with the same Insert that public callers use, so it goes through
            // the same checks.
            this.Insert(index, newTableCell);
            return newTableCell;
        }

        /// <summary>
        /// Adds a new cell to the end of current collection.
        /// </summary>
        /// <inheritdoc cref="TableCell.DocumentElements" select="example"/>
        /// <inheritdoc cref="TableCell.DocumentElements" path="/remarks"/>
        public TableCell AddNew()
        {
            // Appends by inserting at Count. With three cells, the new one goes to index 3.
            return InsertNew(this.Count);
        }

        protected override void OnChange()
        {
            // Changes are forwarded only while the row sits in a table. The true argument is
            // passed to Table.OnChange unchanged.
            if (this.Table != null)
                this.Table.OnChange(true);
        }
    }
}
