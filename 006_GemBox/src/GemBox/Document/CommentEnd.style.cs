namespace GemBox.Document
{
    /// <summary>
    /// Represents a document comment end.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment comment;
        private string text;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            // The field must be assigned before the next line, because the Comment property reads
            // it. A null comment fails on the registration call.
            this.comment = comment;
            // Registers this marker with its comment so the comment can reach its end marker.
            this.Comment.AddCommentEnd(this);
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public Comment Comment => comment;

        /// <summary>
        /// Gets the text content.
        /// </summary>
        /// <returns>The text.</returns>
        internal string GetText()
        {
            // Returns null until SetText is called, because the constructor never sets the text.
            return this.text;
        }

        /// <summary>
        /// Sets the text content.
        /// </summary>
        /// <param name="value">The text.</param>
        internal void SetText(string value)
        {
            this.text = value;
        }

        /// <inheritdoc/>
        public override ElementType ElementType => ElementType.CommentEnd;

        /// <inheritdoc/>
        internal override Element Clone(DocumentModel destinationDocument)
        {
            // The comment is cloned into the destination document, and the new marker registers
            // with that copy through the constructor. A missing revision stays null.
            return new CommentEnd(destinationDocument, this.Comment.CloneCore(destinationDocument, true))
            {
                Revision = this.Revision?.Clone(),
            };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            // Calling Visit with this typed instance selects the visitor's CommentEnd overload.
            visitor.Visit(this);
        }
    }
}
