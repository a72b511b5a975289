/*
 * Stores the row formatting recorded by a format-change revision as a RowFormatData, which is
 * created from the owning document's format cache when needed. The public constructor binds the
 * document immediately. The internal constructor leaves both fields null until SetDocument runs,
 * and SetDocument must come before the RowFormat setter or any null reset, because those reach the
 * cache through the document. Each get of RowFormat returns a new TableRowFormat wrapper over this
 * revision.
 */
#pragma warning disable 1591
using System;
using System.Diagnostics;
using GemBox.Document.Tables;

namespace GemBox.Document.Tracking
{
    public class TableRowFormatRevision : Revision, IFormatHolder<RowFormatData>, IFormatOwner<RowFormatData>, IFormatProjector<RowFormatData>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RowFormatData format;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DocumentModel document;

        public TableRowFormatRevision(DocumentModel document) : base(RevisionType.FormatChange)
        {
            this.document = document;
            this.format = document.GetFormatCache().CreateRowFormat();
        }

        internal TableRowFormatRevision() : base(RevisionType.FormatChange)
        {
        }

        internal void SetDocument(DocumentModel document)
        {
            this.document = document;
            // Creates a format only when none exists, so a format that is already set is kept.
            if (this.format == null)
            {
                this.format = this.document.GetFormatCache().CreateRowFormat();
            }
        }

        public TableRowFormat RowFormat
        {
            get
            {
                return new TableRowFormat(this);
            }
            set
            {
                // Assigning null resets the format to a fresh one from the cache instead of
                // storing null.
                if (value == null)
                {
                    this.format = this.document.GetFormatCache().CreateRowFormat();
                }
                else
                {
                    // The field is passed by ref so that AssignTo can replace the format instance
                    // itself.
                    value.AssignTo(this, ref this.format);
                }
            }
        }

        bool IFormatProjector<RowFormatData>.TryProject<U>(Func<RowFormatData, U> projection, out U result)
        {
            return (this.format).TryProject<U>(projection, out result);
        }

        RowFormatData IFormatHolder<RowFormatData>.GetFormat()
        {
            return this.format;
        }

        void IFormatHolder<RowFormatData>.SetFormat(RowFormatData format)
        {
            this.format = format ?? (this.document.GetFormatCache().CreateRowFormat());
        }

        internal TableRowFormatRevision Clone()
        {
            // The constructor's cache format is then overwritten by a clone of this format, or by
            // null.
            return new TableRowFormatRevision(this.document)
            {
                Author = this.Author,
                Date = this.Date,
                format = (this.format != null) ? (this.format.Clone()) : (null)
            };
        }

        FormatCollection<RowFormatData> IFormatHolder<RowFormatData>.GetFormatCollection()
        {
            // The lookup uses the format's own document rather than the field, so format must not
            // be null here.
            return this.format.GetDocument().GetFormatCache().GetRowFormatCollection();
        }
    }
}
