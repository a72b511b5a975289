namespace GemBox.Document
{
    /// <summary>
    /// Specifies a range end of a comment.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment comment;
        private string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The owner document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            // The field is assigned before Attach so the Comment property already returns this
            // comment when Attach runs; a null comment makes Attach throw, leaving no marker.
            this.comment = comment;
            this.Comment.Attach(this);
        }

        /// <summary>
        /// Gets the comment invoking current instance.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public Comment Comment
        {
            get { return this.comment; }
        }

        internal string GetId()
        {
            return id;
        }

        /// <summary>
        /// The id is kept only on the end marker and is not copied by Clone, so a cloned end marker
        /// starts with no id.
        /// </summary>
        internal void SetId(string id)
        {
            this.id = id;
        }
        #region Abstract class Inline implementation

        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        internal override Element Clone(DocumentModel a)
        {
            // The end marker passes true to CloneFor and the start marker passes false, so the two
            // markers of one comment are cloned differently. Revision is cloned so both documents
            // never share one revision object.
            return new CommentEnd(a, this.Comment.CloneFor(a, true)) {Revision = this.Revision?.Clone()};
        }

        internal override void Accept(ElementVisitor a)
        {
            a.Visit(this);
        }
        #endregion
    }
    /// <summary>
    /// Specifies a range start of a comment.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private readonly Comment comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The owner document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            this.Comment.Attach(this);
        }

        /// <summary>
        /// Gets the comment invoking current instance.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public Comment Comment
        {
            get { return this.comment; }
        }
        #region Abstract class Inline implementation

        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        internal override Element Clone(DocumentModel a)
        {
            // Passing false here, unlike the end marker's true, keeps the start marker's part of
            // cloning the comment distinct from the end marker's.
            return new CommentStart(a, this.Comment.CloneFor(a, false)) {Revision = this.Revision?.Clone() };
        }

        internal override void Accept(ElementVisitor a)
        {
            a.Visit(this);
        }
        #endregion
    }
}
