namespace GemBox.Document
{
    /// <summary>
    /// Represents an element that denotes the start of a comment in content.
    /// </summary>
    public sealed partial class CommentStart : Inline
    {
        /// <summary>
        /// Initializes a new instance of the CommentStart class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment associated with this comment start element.</param>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            // Set before the next line, since Comment reads this field and would otherwise be null
            // there.
            axem = comment;
            Comment.axdq(this);
        }

        /// <summary>
        /// Gets the comment associated with this element.
        /// </summary>
        /// <value>The comment associated with this element.</value>
        public Comment Comment => axem;

        /// <summary>
        /// Gets the type of the <see cref="Inline" /> element.
        /// </summary>
        /// <value>The type of the <see cref="Inline" /> element.</value>
        public override ElementType ElementType => ElementType.CommentStart;

        internal override Element Clone(DocumentModel a)
        {
            // The comment is resolved for the target document, with false marking the start side.
            // A null Revision leaves the copy without revision info.
            return new CommentStart(a, Comment.axdq(a, false)) {
                Revision = Revision?.azwu()
            };
        }

        internal override void Accept(ElementVisitor a)
        {
            a.__n6358b5606420f71eb3fc09f3(this);
        }
    }
}
