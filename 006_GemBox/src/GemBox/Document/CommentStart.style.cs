namespace GemBox.Document
{
    /// <summary>
    /// Represents a document comment start.
    /// </summary>
    public sealed partial class CommentStart : Inline
    {
        private readonly Comment comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            // Assigned first because the Comment property used next reads this field. A null
            // comment fails there.
            this.comment = comment;
            // Registers this marker with its comment as its start marker.
            this.Comment.AddCommentStart(this);
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public Comment Comment => comment;

        /// <inheritdoc/>
        public override ElementType ElementType => ElementType.CommentStart;

        /// <inheritdoc/>
        internal override Element Clone(DocumentModel destinationDocument)
        {
            // Passes false where CommentEnd passes true to the same clone routine. A missing
            // revision stays null.
            return new CommentStart(destinationDocument, this.Comment.CloneCore(destinationDocument, false))
            {
                Revision = this.Revision?.Clone(),
            };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            // Calling Visit with this typed instance selects the CommentStart overload.
            visitor.Visit(this);
        }
    }
}
