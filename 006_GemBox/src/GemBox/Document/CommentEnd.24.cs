using System.Runtime.CompilerServices;

namespace GemBox.Document
{
    /// <summary>
    /// Represents the end of the specific comment content.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment endComment;
        /// <summary>
        /// Neither the constructor nor Clone sets this, so it stays null until SetLabel is called.
        /// </summary>
        private string label;

        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this.endComment = comment;
            // Registers this marker as the comment's end while constructing. A null comment throws
            // NullReferenceException here.
            this.Comment.SetEnd(this);
        }

        /// <summary>
        /// Gets the related comment.
        /// </summary>
        public Comment Comment
        {
            get { return endComment; }
        }

        internal string GetLabel()
        {
            return this.label;
        }

        internal void SetLabel(string label)
        {
            this.label = label;
        }

        /// <summary>
        /// Gets an ElementType enumerator value that defines the type of a text document element.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        internal override Element Clone(DocumentModel document)
        {
            // Links the clone to a new comment built for the target document. The true flag
            // differs from the start marker's false. The label is not carried over, and revision
            // data is copied only when present.
            return new CommentEnd(document, this.Comment.CloneInternal(document, true)) { Revision = this.Revision?.Clone() };
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
