namespace GemBox.Document
{
    /// <summary>
    /// Represents an inline that specifies the start of a comment range.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private readonly Comment _comment;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            // The marker is stored before SetStart is called, so the Comment getter already
            // returns it when the comment is linked back.
            this._comment = comment;
            this.Comment.SetStart(this);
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
            get { return ElementType.CommentStart; }
        }

        #endregion

        #region Other Members

        internal override Element Clone(DocumentModel document)
        {
            // The comment is cloned with false, the flag that marks the start side, and then
            // relinked to the new marker; a missing revision leaves the clone's revision null.
            return new CommentStart(document, this.Comment.Clone(document, false)) {Revision = this.Revision?.Clone()};
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
    }
}
