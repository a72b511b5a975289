using System.Runtime.CompilerServices;

namespace GemBox.Document
{
    /// <summary>
    /// Represents the beginning of the specific comment content.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private readonly Comment startComment;

        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            this.startComment = comment;
            // Registers this marker with its comment while constructing, so the comment knows its
            // start. A null comment throws NullReferenceException here.
            this.Comment.SetStart(this);
        }

        /// <summary>
        /// Gets the related comment.
        /// </summary>
        public Comment Comment
        {
            get { return this.startComment; }
        }

        /// <summary>
        /// Gets an ElementType enumerator value that defines the type of a text document element.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        internal override Element Clone(DocumentModel document)
        {
            // Links the clone to a new comment built for the target document, not to the source's
            // comment. Revision data is copied when present and stays null otherwise.
            return new CommentStart(document, this.Comment.CloneInternal(document, false)) { Revision = this.Revision?.Clone() };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
