namespace GemBox.Document
{
    /// <summary>
    /// Represents a marker for the ending of a <see cref="Comment"/> in the document.
    /// </summary>
    /// <remarks>
    /// <see cref="CommentEnd"/> is an <see cref="Inline"/>, and, therefore, it can appear only as a child element of a <see cref="Paragraph"/>.
    /// </remarks>
    public sealed partial class CommentEnd : Inline
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The owner document.</param>
        /// <param name="comment">The comment linked to the marker.</param>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            // The comment must be assigned before bblh is called, because the Comment property
            // reads this field; the marker then registers itself with its comment.
            this.linkedComment = comment;
            this.Comment.bblh(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comment linked to the marker.
        /// </summary>
        public Comment Comment
        {
            get
            {
                return this.linkedComment;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Stores a name kept alongside the marker; nothing here sets or reads it except these two
        /// methods.
        /// </summary>
        internal string GetBookmarkName()
        {
            return this.bookmarkName;
        }

        internal void SetBookmarkName(string value)
        {
            this.bookmarkName = value;
        }

        #endregion

        #region Public Properties

        /// <inheritdoc/>
        public override ElementType ElementType
        {
            get
            {
                return GemBox.Document.ElementType.CommentEnd;
            }
        }

        #endregion

        #region Helpers

        /// <exclude/>
        internal override Element Clone(DocumentModel document)
        {
            // The comment is copied into the target document with true, the flag that tells bblh
            // this copy is for an end marker, so the copied end links to the copied comment.
            var clone = new CommentEnd(document, this.Comment.bblh(document, true));
            // The revision is copied too, so a tracked change on the marker survives the clone; a
            // null revision stays null.
            clone.Revision = this.Revision?.bege();
            return clone;
        }

        /// <exclude/>
        internal override void Accept(ElementVisitor visitor)
        {
            // Dispatches to the visitor overload that takes a CommentEnd, so walking the document
            // reaches this marker.
            visitor.__n944dcfc268afec928b27ee09(this);
        }

        #endregion
    }
}
