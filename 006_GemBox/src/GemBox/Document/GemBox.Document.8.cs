/*
 * Two inline elements mark where a Comment's range begins and ends in document content. Each one
 * registers itself with its comment when constructed, reports its element type and passes itself
 * to a visitor. Cloning into another document wraps a copy made by CloneFor, so the new marker
 * attaches to that copy.
 */
namespace GemBox.Document {
    public sealed class CommentEnd : Inline {
        private readonly Comment comment;
        private string marker;

        public CommentEnd(DocumentModel document, Comment comment) : base(document) {
            this.comment = comment;
            // The field is set first so that Comment returns the given comment during Attach; a
            // null comment throws here.
            this.Comment.Attach(this);
        }
        public Comment Comment {
            get {
                return comment;
            }
        }
        /// <summary>
        /// Only the end element holds a marker string, and CloneInternal does not copy it, so a
        /// clone starts with null.
        /// </summary>
        internal string GetMarker() {
            return marker;
        }
        internal void SetMarker(string value) {
            marker = value;
        }
        public override ElementType ElementType {
            get {
                return GemBox.Document.ElementType.CommentEnd;
            }
        }
        internal override Element CloneInternal(DocumentModel targetDocument) {
            // Passes true to CloneFor where CommentStart passes false; Revision is cloned only
            // when present, otherwise the clone has none.
            return new CommentEnd(targetDocument, this.Comment.CloneFor(targetDocument, true)){Revision = Revision?.Clone()};
        }
        internal override void Accept(ElementVisitor visitor) {
            visitor.Visit(this);
        }
    }
    public sealed class CommentStart : Inline {
        private readonly Comment comment;

        public CommentStart(DocumentModel document, Comment comment) : base(document) {
            this.comment = comment;
            this.Comment.Attach(this);
        }
        public Comment Comment {
            get {
                return comment;
            }
        }
        public override ElementType ElementType {
            get {
                return GemBox.Document.ElementType.CommentStart;
            }
        }
        internal override Element CloneInternal(DocumentModel targetDocument) {
            return new CommentStart(targetDocument, this.Comment.CloneFor(targetDocument, false)){Revision = Revision?.Clone()};
        }
        internal override void Accept(ElementVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
