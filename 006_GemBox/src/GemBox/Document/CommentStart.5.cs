/*
 * Inline element that opens a comment's range: it keeps its Comment and passes itself to that
 * comment's chdo while being built. Cloning follows CommentEnd but calls chds with false.
 */
using System.Runtime.CompilerServices;
using GemBox.Document.__jno;

namespace GemBox.Document
{
    public sealed class CommentStart : Inline
    {
        private readonly Comment comment;

        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            this.Comment.chdo(this);
        }

        public Comment Comment => comment;

        public override ElementType ElementType => GemBox.Document.ElementType.CommentStart;
        internal override Element Clone(DocumentModel document)
        {
            CommentStart clone = new CommentStart(document, this.Comment.chds(document, false));
            // When citn() returns null, cito receives null rather than a copied value.
            clone.cito(citn()?.__n58789a5f22e17ff87a294928());
            return clone;
        }

        internal override void __ne02f70f7a195424bbbe47097(jno visitor) => visitor.__nb85d425de870d27a7752a36f(this);
    }
}
