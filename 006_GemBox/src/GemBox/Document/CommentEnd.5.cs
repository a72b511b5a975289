/*
 * Inline element that closes a comment's range: it keeps its Comment, passes itself to that
 * comment's chdp while being built, and holds a marker string read and written only through the
 * internal accessors.
 */
using GemBox.Document.__jno;
using System.Runtime.CompilerServices;

namespace GemBox.Document
{
    public sealed class CommentEnd : Inline
    {
        private readonly Comment comment;
        private string marker;

        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            this.Comment.chdp(this);
        }

        public Comment Comment => comment;
        internal string GetMarker() => marker;
        internal void SetMarker(string value) => marker = value;


        public override ElementType ElementType => GemBox.Document.ElementType.CommentEnd;
        internal override Element Clone(DocumentModel document)
        {
            // Passes true to chds, while CommentStart passes false; the marker is not copied, so a
            // clone's marker starts as null.
            CommentEnd clone = new CommentEnd(document, this.Comment.chds(document, true));
            clone.cito(citn()?.__n58789a5f22e17ff87a294928());
            return clone;
        }

        internal override void __ne02f70f7a195424bbbe47097(jno visitor) => visitor.__nb85d425de870d27a7752a36f(this);
    }
}
