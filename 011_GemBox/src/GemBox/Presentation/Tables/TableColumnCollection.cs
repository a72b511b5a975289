/*
 * Holds the columns of a table and republishes the operations of Collection and
 * TableElementCollection through members marked new that cast and call the hidden base member.
 * Cloning a column creates a new TableColumn from the source's width. InsertNew and AddNew create
 * columns with a caller-given width. OnChange is not overridden here, so column changes run the
 * empty base OnChange and notify nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.DrawingML;
using GemBox.Presentation.Internal;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a list of all columns in a <see cref="Table"/> object.
    /// </summary>
    public sealed class TableColumnCollection : TableElementCollection<TableColumn>
    {
        /// <summary>
        /// The table that owns these columns, set at construction and returned by the Table
        /// override.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Table table;

        internal TableColumnCollection(Table table)
        {
            this.table = table;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override Table Table
        {
            get { return table; }
        }

        protected override TableColumn CloneItem(TableColumn source, SlideObject destinationSlide, CloneContext context)
        {
            // Only the width is carried over. The slide and context arguments are not used for a
            // column.
            return new TableColumn(source.Width);
        }

        public new int Count
        {
            // The cast binds to the base Count. Without it the property would call itself and
            // recurse. Every new member below relies on the same cast.
            get { return ((Collection<TableColumn>)this).Count; }
        }

        public new TableColumn this[int index]
        {
            get { return ((Collection<TableColumn>)this)[index]; }
            set { ((Collection<TableColumn>)this)[index] = value; }
        }

        public new void Insert(int index, TableColumn item)
        {
            ((Collection<TableColumn>)this).Insert(index, item);
        }

        public new void Add(TableColumn item)
        {
            ((Collection<TableColumn>)this).Add(item);
        }

        public new void RemoveAt(int index)
        {
            ((Collection<TableColumn>)this).RemoveAt(index);
        }

        public new bool Contains(TableColumn item)
        {
            return ((Collection<TableColumn>)this).Contains(item);
        }

        public new int IndexOf(TableColumn item)
        {
            return ((Collection<TableColumn>)this).IndexOf(item);
        }

        public new bool Remove(TableColumn item)
        {
            return ((Collection<TableColumn>)this).Remove(item);
        }

        public new void Clear()
        {
            ((Collection<TableColumn>)this).Clear();
        }

        public new IEnumerator<TableColumn> GetEnumerator()
        {
            return ((Collection<TableColumn>)this).GetEnumerator();
        }

        /// <inheritdoc cref="TableElementCollection{T}.InsertClone(int, T, CloneContext)"/>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public new TableColumn InsertClone(int index, TableColumn source, CloneContext context)
        {
            // The base method rejects a null source or context and throws ArgumentException when
            // the context's presentations differ from the source column's and this table's.
            return ((TableElementCollection<TableColumn>)this).InsertClone(index, source, context);
        }

        /// <inheritdoc cref="TableElementCollection{T}.InsertClone(int, T)"/>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public new TableColumn InsertClone(int index, TableColumn source)
        {
            // This overload builds the context from the source's presentation and this table's
            // presentation, so the match check in the three-argument overload passes for those
            // two.
            return ((TableElementCollection<TableColumn>)this).InsertClone(index, source);
        }

        /// <inheritdoc cref="TableElementCollection{T}.AddClone(T, CloneContext)"/>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public new TableColumn AddClone(TableColumn source, CloneContext context)
        {
            // Adding is inserting a clone at Count, the position after the last column.
            return ((TableElementCollection<TableColumn>)this).AddClone(source, context);
        }

        /// <inheritdoc cref="TableElementCollection{T}.AddClone(T)"/>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public new TableColumn AddClone(TableColumn source)
        {
            return ((TableElementCollection<TableColumn>)this).AddClone(source);
        }

        /// <summary>
        /// Inserts a new column in current collection at the specified <paramref name="index"/>.
        /// </summary>
        /// <inheritdoc cref="TableRow.DocumentElements" select="example"/>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public TableColumn InsertNew(int index, Length width)
        {
            // The width goes through the TableColumn constructor, which stores it without the
            // positive check that the Width setter applies.
            var newTableColumn = new TableColumn(width);
            Insert(index, newTableColumn);
            return newTableColumn;
        }

        /// <summary>
        /// Adds a new column to the end of current collection.
        /// </summary>
        /// <inheritdoc cref="TableRow.DocumentElements" select="example"/>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public TableColumn AddNew(Length width)
        {
            // With four columns, this calls InsertNew(4, width) and the column is appended.
            return InsertNew(this.Count, width);
        }
    }
}
