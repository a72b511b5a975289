/*
 * Models one table row: a height, its own cell collection, and a position index that SetIndex
 * fills in. GetIndex refreshes the owning table's cache first when its layouts are invalidated, so
 * callers read a current index. CloneRow builds a separate copy with the same height by cloning
 * each cell.
 */
using System;
using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a row in a <see cref="Table">table</see>.
    /// </summary>
    public sealed class TableRow : TableElement, ContentNode2
    {
        #region Private Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Length height;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TableCellCollection cells;

        /// <summary>
        /// Stays -1 until SetIndex runs, both for rows made by the constructor and for rows made by
        /// CloneRow.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index = -1;

        #endregion

        #region Constructors

        internal TableRow(Length height)
        {
            this.height = height;
            this.cells = new TableCellCollection(this);
        }

        #endregion

        #region Internal Methods

        internal int GetIndex()
        {
            // A row with no table skips the refresh and returns the stored value.
            if (this.Table != null && this.Table.HasInvalidatedLayouts())
                this.Table.UpdateCache();

            return this.index;
        }

        internal void SetIndex(int value)
            => this.index = value;

        #endregion

        #region Internal Properties

        /// <summary>
        /// The clone keeps the height but gets fresh cells made by CloneAndChange for the
        /// destination slide, and its index starts at -1.
        /// </summary>
        internal TableRow CloneRow(SlideObject destinationSlide, CloneContext context)
        {
            var result = new TableRow(this.height);

            foreach (var cell in this.Cells)
                result.Cells.Add(cell.CloneAndChange(destinationSlide, context));

            return result;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the cells in this row.
        /// </summary>
        public TableCellCollection Cells => this.cells;

        /// <summary>
        /// Gets or sets the height of this row.
        /// </summary>
        public Length Height
        {
            get => this.height;

            set
            {
                // Zero and negative heights throw; any positive Length is stored as it is.
                if (value <= default(Length))
                    throw new ArgumentOutOfRangeException(nameof(this.Height), RangeFormatter.Format(0));

                this.height = value;
            }
        }

        /// <summary>
        /// Gets the text content of this table row.
        /// </summary>
        public TextRange TextContent => new(this);

        #endregion

        #region Explicit Interface Methods

        /// <summary>
        /// Reports the owning table as this row's parent in the content tree.
        /// </summary>
        ContentNode2 ContentNode2.GetParent()
            => this.Table;

        void ContentNode2.Apply(ContentVisitor visitor)
            => visitor.Visit(this);

        #endregion
    }
}
