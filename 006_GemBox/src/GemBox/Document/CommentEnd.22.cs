namespace GemBox.Document
{
    /// <summary>
    /// Represents an inline that specifies the end of a comment range.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment _comment;
        private string _label;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this._comment = comment;
            // The comment is linked back to this marker during construction, so a comment passed
            // in must not be null, and creating a second end marker for the same comment relinks
            // it.
            this.Comment.SetEnd(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a comment that the element belongs to.
        /// </summary>
        /// <value>
        /// A comment that the element belongs to.
        /// </value>
        public Comment Comment
        {
            get { return this._comment; }
        }

        /// <summary>
        /// Label is kept as a get and set method pair rather than a property; it is null until the
        /// setter has been called.
        /// </summary>
        internal string Label()
        {
            return this._label;
        }

        internal void Label(string label)
        {
            this._label = label;
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>
        /// The type of the element.
        /// </value>
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        #endregion

        #region Other Members

        internal override Element Clone(DocumentModel document)
        {
            // The comment is cloned into the target document with true, the flag that marks the
            // end side; the revision is copied only when one is present, otherwise it stays null.
            return new CommentEnd(document, this.Comment.Clone(document, true)) {Revision = this.Revision?.Clone()};
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
    }
}
