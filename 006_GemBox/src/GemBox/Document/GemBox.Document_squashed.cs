/*
 * Start and end inline markers for a Comment; each stores its Comment and registers with it
 * through Attach when built, and cloning rebuilds the marker in the target document around a
 * cloned comment.
 */
namespace GemBox.Document
{
    public sealed partial class CommentEnd : Inline
    {
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // Attach comes after the assignment because the Comment property reads that field.
            this.Comment.Attach(this);
        }

        public Comment Comment => comment;

        internal string GetId() => id;

        internal void SetId(string a) { id = a; }

        public override ElementType ElementType => ElementType.CommentEnd;

        internal override Element CloneTo(DocumentModel a)
        {
            // GetClone gets true here but false in CommentStart, and the constructor attaches the
            // new marker to the copy.
            CommentEnd b = new CommentEnd(a, this.Comment.GetClone(a, true));
            // With no properties set, the null-conditional passes null rather than throwing.
            b.SetProperties(GetProperties()?.Clone());
            return b;
        }

        internal override void Accept(ElementVisitor a) { a.Visit(this); }
    }
}
namespace GemBox.Document
{
    public sealed partial class CommentStart : Inline
    {
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            this.Comment.Attach(this);
        }

        public Comment Comment => comment;

        public override ElementType ElementType => ElementType.CommentStart;

        internal override Element CloneTo(DocumentModel a)
        {
            CommentStart b = new CommentStart(a, this.Comment.GetClone(a, false));
            b.SetProperties(GetProperties()?.Clone());
            return b;
        }

        internal override void Accept(ElementVisitor a) { a.Visit(this); }
    }
}
