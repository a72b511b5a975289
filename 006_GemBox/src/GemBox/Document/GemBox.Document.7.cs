/*
 * Inline markers that delimit a comment's range in document content: a start marker and an end
 * marker each hold a Comment and register themselves with it when constructed. Cloning builds a
 * new marker around a clone of its comment in the target document, and drawing reaches each marker
 * through the visitor overload for its type.
 */
namespace GemBox.Document
{
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO.Compression;
    using System.Linq.Expressions;
    using System.Windows.Documents;
    
    public sealed partial class CommentEnd : Inline
    {
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            // The field must be assigned before Register runs, because the Comment property reads
            // it; swapping these steps would call Register on null.
            this.comment = comment;
            this.Comment.Register(this);
        }
        
        public Comment Comment
        {
            get
            {
                return this.comment;
            }
        }
        
        internal string GetLabel()
        {
            return this.label;
        }
        
        internal void SetLabel(string value)
        {
            this.label = value;
        }
        
        public override ElementType ElementType
        {
            get
            {
                return GemBox.Document.ElementType.CommentEnd;
            }
        }
        
        internal override Element Clone(DocumentModel document)
        {
            // The comment is cloned with true here but with false in CommentStart; a null Revision
            // stays null.
            return new CommentEnd(document, this.Comment.Clone(document, true)) { Revision = this.Revision?.Clone(), };
        }
        
        internal override void Accept(DrawingVisitor visitor)
        {
            // Dispatches to the visitor's CommentEnd overload, so the drawing of this marker is
            // done by the visitor.
            visitor.Visit(this);
        }
    }
    
    public sealed partial class CommentStart : Inline
    {
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            this.Comment.Register(this);
        }
        
        public Comment Comment
        {
            get
            {
                return this.comment;
            }
        }
        
        public override ElementType ElementType
        {
            get
            {
                return GemBox.Document.ElementType.CommentStart;
            }
        }
        
        internal override Element Clone(DocumentModel document)
        {
            return new CommentStart(document, this.Comment.Clone(document, false)) { Revision = this.Revision?.Clone(), };
        }
        
        internal override void Accept(DrawingVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
