using GemBox.Document.Tables;

namespace GemBox.Document
{
    /// <summary>
    /// Represents the comment end inline element in a <see cref="DocumentModel"/>.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private Comment comment;
        private string id;

        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // The field must be assigned first, because the Comment property reads it. A null
            // comment throws here, so every marker is registered with its comment.
            this.Comment.AddBoundary(this);
        }

        /// <summary>
        /// Gets a comment which is being ended with this inline element.
        /// </summary>
        /// <value>A comment which is being ended with this inline element.</value>
        public Comment Comment => this.comment;

        /// <summary>
        /// Null until SetId is called. CommentStart has no such id.
        /// </summary>
        internal string GetId() => this.id;
        internal void SetId(string id) => this.id = id;

        /// <summary>
        /// Gets an enumeration value indicating the type of element.
        /// </summary>
        /// <value>An enumeration value indicating the type of element.</value>
        public override ElementType ElementType => ElementType.CommentEnd;

        /// <summary>
        /// Unlike CommentStart, this clones the comment with internal set to true. The revision is
        /// cloned, or stays null when there is none.
        /// </summary>
        internal override Element Clone(DocumentModel document) => new CommentEnd(document, this.Comment.Clone(document, @internal: true)) { Revision = this.Revision?.Clone() };
        internal override void Accept(DocumentElementWriterVisitor visitor) => visitor.VisitCommentEnd(this);
    }
}
