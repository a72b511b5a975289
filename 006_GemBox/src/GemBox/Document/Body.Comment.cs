namespace GemBox.Document
{
    /// <summary>
    /// Represents a field type, which can hold comment start.
    /// </summary>
    public sealed partial class CommentStart : Inline
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            // The comment is assigned first because registration goes through the Comment
            // property, which reads that field; reversing the order would register through a null
            // reference.
            this.Comment.AddCommentStart(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>An <see cref="Comment"/> instance that represents comment.</value>
        public Comment Comment
        {
            get { return this.comment; }
        }

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Specifies the element type.
        /// </summary>
        /// <value>It always returns <see cref="ElementType.CommentStart"/> value.</value>
        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        #endregion

        #region Overridden Methods

        internal override Element Clone(DocumentModel document)
        {
            // The start marker asks the comment's clone with false and the end marker with true,
            // so each side of the pair is cloned with its own flag; swapping them pairs the copied
            // marker with the wrong role in the target document.
            return new CommentStart(document, this.Comment.GetClone(document, false))
            {
                Revision = this.Revision?.Clone()
            };
        }

        internal override void Accept(DocumentVisitor visitor)
        {
            // Double dispatch lets the visitor pick the overload for comment start.
            visitor.Visit(this);
        }

        #endregion
    }

    /// <summary>
    /// Represents a field type, which can hold comment end.
    /// </summary>
    public sealed partial class CommentEnd : Inline
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            // As with the start marker, the field must be set before registering, and every new
            // end marker is added to its comment, including the ones made by Clone.
            this.Comment.AddCommentEnd(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>An <see cref="Comment"/> instance that represents comment.</value>
        public Comment Comment
        {
            get { return this.comment; }
        }

        #endregion

        #region Internal Methods

        internal string GetText()
        {
            // The text is returned as stored and can be null until SetText is called.
            return this.text;
        }

        internal void SetText(string text)
        {
            this.text = text;
        }

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Specifies the element type.
        /// </summary>
        /// <value>It always returns <see cref="ElementType.CommentEnd"/> value.</value>
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        #endregion

        #region Overridden Methods

        internal override Element Clone(DocumentModel document)
        {
            // Revision is copied by its own Clone, and a missing revision stays null through the
            // conditional access.
            return new CommentEnd(document, this.Comment.GetClone(document, true))
            {
                Revision = this.Revision?.Clone(),
            };
        }

        internal override void Accept(DocumentVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
    }
}
