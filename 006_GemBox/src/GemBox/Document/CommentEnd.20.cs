namespace GemBox.Document
{
    using GemBox.Document;

    /// <summary>
    /// Represents a comment end.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment comment;
        private string associatedRangeId;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">Document.</param>
        /// <param name="comment">Reference to the comment.</param>
        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            // The Comment property reads the field, so the field must be assigned first; otherwise
            // the comment would be handed a null reference while registering this end marker.
            Comment.InitCommentEnd(this);
        }

        /// <summary>
        /// Gets the comment reference.
        /// </summary>
        public Comment Comment
        {
            get { return comment; }
        }

        /// <summary>
        /// Returns null until SetTag has been called.
        /// </summary>
        internal string GetTag()
        {
            return associatedRangeId;
        }

        internal void SetTag(string value)
        {
            associatedRangeId = value;
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        #region Private Methods

        internal override Element Clone(DocumentModel document)
        {
            // The clone gets its own cloned comment in the target document, and the revision is
            // copied only when present. The range identifier is not carried over, so the new
            // marker's tag starts as null.
            return new CommentEnd(document, Comment.Clone(document, true)) { Revision = Revision?.Clone() };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
    }
}
