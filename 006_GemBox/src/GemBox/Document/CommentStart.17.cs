using GemBox.Document.Tables;

namespace GemBox.Document
{
    /// <summary>
    /// Represents the start part of the comment in the document.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        Comment comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document which owns the element.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            // The field is assigned first because this call reads it back through the Comment
            // property. A null comment fails here with NullReferenceException. The marker passes
            // itself to its comment.
            this.Comment.bhvo(this);
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        public Comment Comment
        {
            get { return this.comment; }
        }

        // Documentation is inherited from Inline class.
        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        internal override Element __nd0e2e297e3614fd08f1e4925(DocumentModel to)
        {
            // The start marker passes false where CommentEnd passes true. A null revision stays
            // null in the copy.
            return new CommentStart(to, this.Comment.bhvs(to, false)) { Revision = this.Revision?.blhj() };
        }

        internal override void __n8162b7d05131d88eef441b4b(ejl info)
        {
            info.__n262d90b42e68406e81b5d90f(this);
        }
    }
}
