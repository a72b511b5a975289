namespace GemBox.Document
{
    #region CommentEnd

    /// <summary>
    /// Represents a comment end within a document.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment comment;
        private string label;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // Registers this marker as the comment's end, keeping the comment and its end element
            // linked from construction on.
            this.Comment.SetCommentEnd(this);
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

        /// <summary>
        /// Label is a get/set method pair, not a property; it stays null until a value is assigned.
        /// </summary>
        internal string Label()
        {
            return this.label;
        }

        internal void Label(string value)
        {
            this.label = value;
        }

        /// <inheritdoc/>
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        #endregion

        #region Methods

        internal override Element Clone(DocumentModel document)
        {
            // Passing true selects the end side of the comment range; the paired CommentStart
            // clone passes false for the same comment.
            return new CommentEnd(document, this.Comment.SetCommentRangeElement(document, true))
            {
                Revision = this.Revision == null ? null : this.Revision.Clone()
            };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.VisitCommentEnd(this);
        }

        #endregion
    }

    #endregion
}
