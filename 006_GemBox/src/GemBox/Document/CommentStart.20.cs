namespace GemBox.Document
{
    using GemBox.Document;

    /// <summary>
    /// Represents a comment start.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private readonly Comment comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">Document.</param>
        /// <param name="comment">Reference to the comment.</param>
        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            // Must run after the field assignment, because the Comment property reads that field
            // when registering this start marker.
            Comment.InitCommentStart(this);
        }

        /// <summary>
        /// Gets the comment reference.
        /// </summary>
        public Comment Comment
        {
            get { return comment; }
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        #region Private Methods

        internal override Element Clone(DocumentModel document)
        {
            // The start clone passes false where the end clone passes true. The revision is copied
            // only when one exists; a null stays null.
            return new CommentStart(document, Comment.Clone(document, false)) { Revision = Revision?.Clone() };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
    }
}
