namespace GemBox.Document
{
    // Represents a position of a comment end in the document.
    public sealed class CommentEnd : Inline
    {
        private Comment comment;
        private string issueMember;

        /// <summary>
        /// Registers this marker with its comment; a null comment throws here.
        /// </summary>
        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            this.Comment.AttachToDocument(this);
        }

        // Gets a comment that belongs to the current comment end.
        public Comment Comment => this.comment;

        internal string GetIssueMember() => this.issueMember;
        internal void SetIssueMember(string value) => this.issueMember = value;

        public override ElementType ElementType => ElementType.CommentEnd;

        /// <summary>
        /// Cloning re-attaches the comment to the target document before building the marker, so
        /// the copy refers to that document's comment. A null Revision stays null.
        /// </summary>
        internal override Element CloneInternal(DocumentModel document) =>
            new CommentEnd(document, this.Comment.AttachToDocument(document, true)) { Revision = this.Revision?.Clone() };

        internal override void Accept(DocumentVisitor visitor) => visitor.Visit(this);
    }
}
