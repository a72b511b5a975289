using GemBox.Document.Toolbox;

namespace GemBox.Document.Tables
{
    /// <summary>
    /// Contains rows of the selected table.
    /// </summary>
    public sealed class TableRowCollection : ElementCollection<TableRow>
    {
        #region Constructor

        internal TableRowCollection(Table table) : base(table, null) { }

        #endregion

        #region Public methods

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public new void RemoveAt(int index)
        {
            var row = this[index];

            // The last row has no following row to carry a merge, so its spans are simply dropped.
            if (index < Count - 1)
            {
                for (var i = 0; i < row.Cells.Count; i++)
                {
                    // A cell that starts a vertical merge continues into the next row; a copy with
                    // one less span takes its place there, e.g. RowSpan 3 becomes 2.
                    if (row.Cells[i].RowSpan > 1)
                    {
                        var newCell = row.Cells[i].Clone(false);
                        newCell.RowSpan--;
                        // Inserting at the same index keeps the copy in the column the removed
                        // cell occupied.
                        this[index + 1].Cells.Insert(i, newCell);
                    }
                }
            }

            // Rows above whose merge reaches the removed row lose one span, e.g. row 1 with
            // RowSpan 3 covers index 2 when removing index 2.
            for (var i = 0; i < index; i++)
            {
                foreach (var cell in this[i].Cells)
                {
                    if (cell.RowSpan + i > index)
                    {
                        cell.RowSpan--;
                    }
                }
            }

            // Spans are fixed before removal so that indexes above still refer to the original
            // rows.
            base.RemoveAt(index);
        }

        /// <summary>
        /// Removes the element from the collection.
        /// </summary>
        /// <param name="row">The element to remove from the collection.</param>
        /// <returns><b>True</b> if element was successfully removed from the collection. Othervise, <b>false</b>.</returns>
        public new bool Remove(TableRow row)
        {
            var index = IndexOf(row);

            // A row not in the collection leaves it unchanged.
            if (0 <= index)
            {
                RemoveAt(index);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region ElementCollection overrides

        private protected override void InvalidateParentTable()
        {
            var table = (Table)ckrn();

            // Table should not be null here, but ElementCollection can be used with a null parent,
            // so we check for it to be on the safe-side.

            if (table != null)
            {
                table.cmsf(true);
            }
        }

        #endregion
    }
}
