using GemBox.Document.Tables;

namespace GemBox.Document
{
    /// <summary>
    /// Represents the comment start inline element in a <see cref="DocumentModel"/>.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private Comment comment;

        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // Registers this marker with its comment right away, once the field is set. A null
            // comment throws here.
            this.Comment.AddBoundary(this);
        }

        /// <summary>
        /// Gets a comment which is being started with this inline element.
        /// </summary>
        /// <value>A comment which is being started with this inline element.</value>
        public Comment Comment => this.comment;

        /// <summary>
        /// Gets an enumeration value indicating the type of element.
        /// </summary>
        /// <value>An enumeration value indicating the type of element.</value>
        public override ElementType ElementType => ElementType.CommentStart;

        /// <summary>
        /// The comment is cloned with internal set to false, unlike CommentEnd. The revision is
        /// copied only when present, so a marker without one stays without one.
        /// </summary>
        internal override Element Clone(DocumentModel document) => new CommentStart(document, this.Comment.Clone(document, @internal: false)) { Revision = this.Revision?.Clone() };
        internal override void Accept(DocumentElementWriterVisitor visitor) => visitor.VisitCommentStart(this);
    }
}
