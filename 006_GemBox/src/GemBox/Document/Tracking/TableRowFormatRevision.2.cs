/*
 * Holds a table row's formatting from before a tracked format change as a TableRowFormatData
 * value, which the provider interfaces expose to a TableRowFormat view. The document's format
 * cache supplies the default used whenever no format is given. The internal constructor leaves
 * both fields unset, so SetDocument must run before the format is read. DuplicateWithContext
 * builds a new revision on the same document with the same author, date and a duplicated format.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GemBox.Document.Collections;
using GemBox.Document.Tables;

namespace GemBox.Document.Tracking
{
    public class TableRowFormatRevision : Revision,
        IFormatOwner<TableRowFormatData>,
        IDocumentModelProvider<TableRowFormatData>,
        IFormatValueProvider<TableRowFormatData>
    {
        private TableRowFormatData tableRowFormatBeforeChange;
        private DocumentModel document;

        #region Constructors

        public TableRowFormatRevision(DocumentModel document) : base(RevisionType.FormatChange)
        {
            (document as object).CheckNull(nameof(document));

            this.document = document;
            // Starting from the cache default means a publicly built revision never holds a null
            // format.
            this.tableRowFormatBeforeChange = document.GetFormatCache().GetDefaultTableRowFormat();
        }

        internal TableRowFormatRevision() : base(RevisionType.FormatChange)
        {
        }

        internal void SetDocument(DocumentModel document)
        {
            this.document = document;
            // A format assigned before the document arrives is kept; only a missing one gets the
            // default.
            if (tableRowFormatBeforeChange == null)
            {
                tableRowFormatBeforeChange = this.document.GetFormatCache().GetDefaultTableRowFormat();
            }
        }

        #endregion

        #region Public properties

        public TableRowFormat RowFormat
        {
            // Each read builds a new wrapper with this revision as its owner.
            get { return new TableRowFormat(this); }
            [param: AllowNull]
            set
            {
                if (value == null)
                {
                    tableRowFormatBeforeChange = document.GetFormatCache().GetDefaultTableRowFormat();
                }
                else
                {
                    // CopyTo gets the field by ref, so it may replace the stored reference itself.
                    value.CopyTo(this, ref tableRowFormatBeforeChange);
                }
            }
        }

        #endregion

        #region Format provider implementation

        bool IFormatValueProvider<TableRowFormatData>.TryGetProvidedFormat<T>(
            Func<TableRowFormatData, T> formatValueSelector, out T value)
        {
            return tableRowFormatBeforeChange.TryGetProvidedFormat(formatValueSelector, out value);
        }

        TableRowFormatData IDocumentModelProvider<TableRowFormatData>.GetProvidedFormat()
        {
            return tableRowFormatBeforeChange;
        }

        void IDocumentModelProvider<TableRowFormatData>.SetProvidedFormat(TableRowFormatData format)
        {
            // Null resets to the cache default, as assigning null to RowFormat does.
            tableRowFormatBeforeChange = format ?? document.GetFormatCache().GetDefaultTableRowFormat();
        }

        FormatCollection<TableRowFormatData> IDocumentModelProvider<TableRowFormatData>.GetMatchingCollection()
        {
            // The collection comes from the stored format's own document, not from the document
            // field.
            return tableRowFormatBeforeChange.GetDocument().GetFormatCache().GetTableRowFormats();
        }

        #endregion

        #region Other methods

        internal TableRowFormatRevision DuplicateWithContext()
        {
            return new TableRowFormatRevision(document)
            {
                Author = Author,
                Date = Date,
                tableRowFormatBeforeChange = tableRowFormatBeforeChange?.Duplicate()
            };
        }

        #endregion
    }
}
