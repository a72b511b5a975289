/*
 * Records a table row formatting change as a revision whose row format state lives in one field.
 * When no state is supplied, the state comes from the owner document through bayo().aldt(). The
 * RowFormat property, the explicit interface members and CloneRevision all read or replace that
 * same field. Instances made with the internal constructor have no document or state until
 * SetDocument is called.
 */
namespace GemBox.Document.Tracking
{
    #region Using Directives

    using System.Diagnostics.CodeAnalysis;

    #endregion

    /// <summary>
    /// Represents changes in table row formatting.
    /// </summary>
    public class TableRowFormatRevision : Revision, FormatWrapper<RowFormatState>, IFormatHolder<RowFormatState>, IValueSelector<RowFormatState>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="TableRowFormatRevision"/> class.
        /// </summary>
        /// <param name="document">A <see cref="DocumentModel"/> where this <see cref="Revision"/> instance belongs to.</param>
        /// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.</exception>
        public TableRowFormatRevision(DocumentModel document)
            : base(RevisionType.FormatChange)
        {
            // Rejects a null document before any state is created from it.
            Validator.sha(document, ResourceStrings.tgs(-2033811566));

            this.ownerDocument = document;
            this.formatState = document.bayo().aldt();
        }

        /// <summary>
        /// Leaves both fields null, so SetDocument must run before any member that falls back to
        /// the owner document.
        /// </summary>
        internal TableRowFormatRevision() : base(RevisionType.FormatChange) { }

        internal void SetDocument(DocumentModel document)
        {
            this.ownerDocument = document;

            // An existing state is kept, so attaching a document does not discard formatting
            // already set.
            if (this.formatState == null)
            {
                this.formatState = this.ownerDocument.bayo().aldt();
            }
        }

        /// <summary>
        /// Gets or sets the table row format properties.
        /// </summary>
        /// <returns>The table row format properties.</returns>
        public GemBox.Document.Tables.TableRowFormat RowFormat
        {
            // Each read builds a new TableRowFormat around this revision rather than returning a
            // cached object.
            get { return new GemBox.Document.Tables.TableRowFormat(this); }
            [param: AllowNull]
            set
            {
                if (value == null)
                {
                    // Assigning null resets the field to fresh state from the owner document.
                    this.formatState = this.ownerDocument.bayo().aldt();
                }
                else
                {
                    // The field is passed by reference so bdha can replace the stored state.
                    value.bdha(this, ref this.formatState);
                }
            }
        }

        private RowFormatState formatState;

        private DocumentModel ownerDocument;

        bool IValueSelector<RowFormatState>.__n31a36269b9794180c8bb77cd<U>(System.Func<RowFormatState, U> selector, out U result) => this.formatState.__n31a36269b9794180c8bb77cd(selector, out result);

        RowFormatState IFormatHolder<RowFormatState>.__nba78fa9d5bcfae18fba31fea() => this.formatState;

        /// <summary>
        /// A null state is replaced with fresh document state, matching the RowFormat setter.
        /// </summary>
        void IFormatHolder<RowFormatState>.__na81e81c64499e542ce8668e9(RowFormatState state) => this.formatState = state ?? this.ownerDocument.bayo().aldt();

        PartTracker<RowFormatState> IFormatHolder<RowFormatState>.__n3c9613f5abf7e4eba08c01e5() => this.formatState.pqz().bayo().alds();

        /// <summary>
        /// The constructor assigns new state, which the initializer then overwrites, so a source
        /// with null state yields a clone whose state is also null.
        /// </summary>
        internal TableRowFormatRevision CloneRevision()
            => new TableRowFormatRevision(this.ownerDocument)
            {
                Author = this.Author,
                Date = this.Date,
                formatState = this.formatState?.__n8dcc20c673fca651c637bfb7(),
            };
    }
}
