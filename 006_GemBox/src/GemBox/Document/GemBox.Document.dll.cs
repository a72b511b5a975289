#nullable disable
namespace GemBox.Document
{
    /// <summary>
    /// Specifies that the inline <see cref='T:GemBox.Document.CommentEnd'/> ends a comment.
    /// </summary>
    public sealed partial class CommentEnd : Inline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='T:GemBox.Document.CommentEnd'/> class with the specified comment.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // The field is assigned before attaching, so the comment sees an end whose Comment
            // property already returns it; this constructor is the only place that links the two.
            this.Comment.AttachEnd(this);
        }
        /// <summary>
        /// Gets the comment that is ended by this comment end.
        /// </summary>
        public Comment Comment
        {
            get
            {
                return comment;
            }
        }
        internal string GetLabel()
        {
            return label;
        }
        /// <summary>
        /// The label is stored as given, null included, and read back unchanged by GetLabel.
        /// </summary>
        internal void SetLabel(string a)
        {
            label = a;
        }
        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return GemBox.Document.ElementType.CommentEnd;
            }
        }
        internal override Element Clone(DocumentModel document)
        {
            // Passing true asks the comment for its clone on the end side; the start clone passes
            // false, so each marker reaches the same cloned comment through its own side of
            // GetClone.
            CommentEnd clone = new CommentEnd(document, this.Comment.GetClone(document, true));
            // Formatting is copied only when present; a null format stays null on the clone.
            clone.SetFormat(GetFormat()?.Clone());
            return clone;
        }
        internal override void Accept(ElementVisitor docu)
        {
            // Dispatches to the Visit overload for CommentEnd.
            docu.Visit(this);
        }
    }
}
namespace GemBox.Document
{
    /// <summary>
    /// Specifies that the inline <see cref='T:GemBox.Document.CommentStart'/> starts a comment.
    /// </summary>
    public sealed partial class CommentStart : Inline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref='T:GemBox.Document.CommentStart'/> class with the specified comment.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // Attaching happens after the field is set, so the comment sees a start that already
            // points back to it.
            this.Comment.AttachStart(this);
        }
        /// <summary>
        /// Gets the comment that is started by this comment start.
        /// </summary>
        public Comment Comment
        {
            get
            {
                return comment;
            }
        }
        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return GemBox.Document.ElementType.CommentStart;
            }
        }
        internal override Element Clone(DocumentModel document)
        {
            // Passing false marks this as the start side of the cloned comment, matching the true
            // passed by CommentEnd.
            CommentStart clone = new CommentStart(document, this.Comment.GetClone(document, false));
            clone.SetFormat(GetFormat()?.Clone());
            return clone;
        }
        internal override void Accept(ElementVisitor docu)
        {
            docu.Visit(this);
        }
    }
}
