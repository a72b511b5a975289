namespace GemBox.Document
{
    #region CommentStart

    /// <summary>
    /// Represents a comment start within a document.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private readonly Comment comment;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // Registers this marker as the comment's start as soon as it is built, so the comment
            // and its start element always point at each other.
            this.Comment.SetCommentStart(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public Comment Comment
        {
            get { return this.comment; }
        }

        /// <inheritdoc/>
        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The revision is cloned rather than shared, so changes to one copy's tracked change leave
        /// the other untouched.
        /// </summary>
        internal override Element Clone(DocumentModel document)
        {
            // The comment is resolved for the target document first; false asks for the start side
            // of the range, matching the true passed by CommentEnd.
            return new CommentStart(document, this.Comment.SetCommentRangeElement(document, false))
            {
                Revision = this.Revision == null ? null : this.Revision.Clone()
            };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.VisitCommentStart(this);
        }

        #endregion
    }

    #endregion
}
