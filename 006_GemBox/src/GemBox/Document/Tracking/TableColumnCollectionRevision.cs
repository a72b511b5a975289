using GemBox.Document.Tables;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.Tracking
{
    /// <summary>
    /// Represents a tracking record of changes made to table columns.
    /// </summary>
    public class TableColumnCollectionRevision : Revision
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnCollectionRevision"/> class.
        /// </summary>
        public TableColumnCollectionRevision() : base(new ColumnFormatChange()) { }

        /// <summary>
        /// Used when the revision is tied to an existing element and its column change data.
        /// </summary>
        internal TableColumnCollectionRevision(Element owner, ColumnFormatChange syncTableColumnRevision) : base(owner, syncTableColumnRevision) { }

        #endregion

        #region Public Properties

        /// <summary>
        /// The cast holds because every constructor passes a ColumnFormatChange to the base.
        /// </summary>
        internal ColumnFormatChange GetColumnData() => (ColumnFormatChange)GetRevisionData();

        /// <summary>
        /// Gets the object that represents the columns of table.
        /// </summary>
        public TableColumnCollection Columns => GetColumnData().GetColumns();

        #endregion
    }
}
