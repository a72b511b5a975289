/*
 * Inline element that marks where a Comment starts, built like CommentEnd: it stores the comment,
 * hands itself to it through barn, and copies itself into another document.
 */
namespace GemBox.Document
{
    using GemBox.Document;

    public sealed partial class CommentStart : Inline
    {
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.basj = comment;
            this.Comment.barn(this);
        }

        public Comment Comment
        {
            get { return basj; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        internal override Element __n3dbf7f2574cd7b3f5b721f5f(DocumentModel a)
        {
            // The copy's comment comes from barn with false, where CommentEnd passes true, and a
            // null Revision stays null.
            return new CommentStart(a, this.Comment.barn(a, false)) { Revision = this.Revision?.bdpe() };
        }

        internal override void __n3dbf7f2574cd7b3f5b721f5f(edx a)
        {
            a.__ned843ac1f224e26b66d7cc4c(this);
        }
    }
}
