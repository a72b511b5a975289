/*
 * Inline element that marks where a Comment ends: the constructor stores the comment and hands
 * this element to it, and copying rebuilds the element in another document.
 */
namespace GemBox.Document
{
    using GemBox.Document;

    public sealed partial class CommentEnd : Inline
    {
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            // The field must be set before barn is called, because the Comment property reads it.
            this.basg = comment;
            this.Comment.barn(this);
        }

        public Comment Comment
        {
            get { return basg; }
        }

        internal string basi()
        {
            return bash;
        }

        internal void basi(string a)
        {
            bash = a;
        }

        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        internal override Element __n3dbf7f2574cd7b3f5b721f5f(DocumentModel a)
        {
            // A null Revision stays null, and barn gets true here where CommentStart passes false.
            return new CommentEnd(a, this.Comment.barn(a, true)) { Revision = this.Revision?.bdpe() };
        }

        internal override void __n3dbf7f2574cd7b3f5b721f5f(edx a)
        {
            a.__ned843ac1f224e26b66d7cc4c(this);
        }
    }
}
