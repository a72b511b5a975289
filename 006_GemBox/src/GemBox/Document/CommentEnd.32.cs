namespace GemBox.Document
{
    /// <summary>
    /// Represents an element that denotes the end of a comment in content.
    /// </summary>
    public sealed partial class CommentEnd : Inline
    {
        /// <summary>
        /// Initializes a new instance of the CommentEnd class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment associated with this comment end element.</param>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            // Assign the field first, because the Comment property reads it and would return null
            // in the call below.
            axej = comment;
            // Hands this end element to its comment, so each construction passes through the
            // comment.
            Comment.axdq(this);
        }

        /// <summary>
        /// Gets the comment associated with this element.
        /// </summary>
        /// <value>The comment associated with this element.</value>
        public Comment Comment => axej;

        internal string GetLabel()
        {
            return axek;
        }

        internal void SetLabel(string a)
        {
            axek = a;
        }

        /// <summary>
        /// Gets the type of the <see cref="Inline" /> element.
        /// </summary>
        /// <value>The type of the <see cref="Inline" /> element.</value>
        public override ElementType ElementType => ElementType.CommentEnd;

        internal override Element Clone(DocumentModel a)
        {
            // The comment is resolved against the target document, with true marking the end side.
            // A missing revision stays null rather than being copied.
            return new CommentEnd(a, Comment.axdq(a, true)) {Revision = Revision?.azwu()};
        }

        internal override void Accept(ElementVisitor a)
        {
            a.__n6358b5606420f71eb3fc09f3(this);
        }
    }
}
