namespace GemBox.Document
{
    /// <summary>
    /// Represents a marker for the beginning of a <see cref="Comment"/> in the document.
    /// </summary>
    /// <remarks>
    /// <see cref="CommentStart"/> is an <see cref="Inline"/>, and, therefore, it can appear only as a child element of a <see cref="Paragraph"/>.
    /// </remarks>
    public sealed partial class CommentStart : Inline
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The owner document.</param>
        /// <param name="comment">The comment linked to the marker.</param>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            // The comment must be assigned before bblh is called, since the Comment property
            // returns this field; the marker then registers itself with its comment.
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

        #region Public Properties

        /// <inheritdoc/>
        public override ElementType ElementType
        {
            get
            {
                return GemBox.Document.ElementType.CommentStart;
            }
        }

        #endregion

        #region Helpers

        /// <exclude/>
        internal override Element Clone(DocumentModel document)
        {
            // Passes false, unlike the end marker's true, so bblh knows this copy of the comment
            // is made for a start marker.
            var clone = new CommentStart(document, this.Comment.bblh(document, false));
            // A missing revision stays null; otherwise the tracked change is copied with the
            // marker.
            clone.Revision = this.Revision?.bege();
            return clone;
        }

        /// <exclude/>
        internal override void Accept(ElementVisitor visitor)
        {
            visitor.__n944dcfc268afec928b27ee09(this);
        }

        #endregion
    }
}
