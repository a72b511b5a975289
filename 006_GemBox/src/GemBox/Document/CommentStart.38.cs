namespace GemBox.Document
{
    // Represents a position of a comment start in the document.
    public sealed class CommentStart : Inline
    {
        private Comment comment;

        /// <summary>
        /// Registers this marker with its comment; a null comment throws here.
        /// </summary>
        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            this.Comment.AttachToDocument(this);
        }

        // Gets a comment that belongs to the current comment start.
        public Comment Comment => this.comment;

        public override ElementType ElementType => ElementType.CommentStart;

        /// <summary>
        /// The comment is attached to the target document first and the copy is tied to what that
        /// returns. The revision is carried over through its own Clone.
        /// </summary>
        internal override Element CloneInternal(DocumentModel document) =>
            new CommentStart(document, this.Comment.AttachToDocument(document, false)) { Revision = this.Revision?.Clone() };

        internal override void Accept(DocumentVisitor visitor) => visitor.Visit(this);
    }
}
