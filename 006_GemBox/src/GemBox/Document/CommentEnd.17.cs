using GemBox.Document.Tables;

namespace GemBox.Document
{
    /// <summary>
    /// Represents the end part of the comment in the document.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        Comment comment;
        string tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document which owns the element.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;
            // The field must be set before this call because it goes through the Comment property.
            // A null comment throws NullReferenceException here, so a CommentEnd always has a
            // comment. The marker passes itself to its comment.
            this.Comment.bhvp(this);
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        public Comment Comment
        {
            get { return this.comment; }
        }

        internal string GetTag()
        {
            return this.tag;
        }

        internal void SetTag(string value)
        {
            this.tag = value;
        }

        // Documentation is inherited from Inline class.
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        internal override Element __nd0e2e297e3614fd08f1e4925(DocumentModel to)
        {
            // The end marker passes true to bhvs and the start marker passes false, so the two
            // markers of one comment resolve through the same call. The revision is carried over
            // only when one exists; otherwise it stays null.
            return new CommentEnd(to, this.Comment.bhvs(to, true)) { Revision = this.Revision?.blhj() };
        }

        internal override void __n8162b7d05131d88eef441b4b(ejl info)
        {
            info.__n3af9c2cffafe15570d61c221(this);
        }
    }
}
