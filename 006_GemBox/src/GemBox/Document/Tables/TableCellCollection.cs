using GemBox.Document.Toolbox;

namespace GemBox.Document.Tables
{
    /// <summary>
    /// Contains cells of the selected table row.
    /// </summary>
    public sealed class TableCellCollection : ElementCollection<TableCell>
    {
        #region Constructor

        /// <summary>
        /// Each collection is owned by one row, so any change to these cells marks the row's table
        /// as needing refresh.
        /// </summary>
        internal TableCellCollection(TableRow parent) : base(parent, null) { }

        #endregion

        #region ElementCollection overrides

        private protected override void InvalidateParentTable()
        {
            // The table is reached through the owning row, which may itself not belong to a table
            // yet.
            var table = ((TableRow)ckrn()).Parent;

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
