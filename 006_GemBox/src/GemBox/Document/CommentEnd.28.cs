namespace GemBox.Document
{
  /// <summary>
  /// Represents the end of the comment that is visible in the body of the document.
  /// </summary>
  /// <threadsafety instance="false"/>
  public sealed partial class CommentEnd : Inline
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CommentEnd"/> class.
    /// </summary>
    /// <param name="document">The document in which the comment end is placed.</param>
    /// <param name="comment">The corresponding comment.</param>
    public CommentEnd(DocumentModel document,
      Comment comment) : base(document)
    {
      // The field must be set before the next line, because Comment reads it back.
      ownerComment = comment;
      // Links this end back to its comment, so building the marker also updates the comment it
      // belongs to.
      this.Comment.SetEnd(this);
    }
    /// <summary>
    /// Gets the corresponding comment.
    /// </summary>
    public Comment Comment
    { get {
      return ownerComment;
    } }
    /// <summary>
    /// The label is not copied by CreateCopy, so a copy starts without one.
    /// </summary>
    internal string GetLabel()
    {
      return label;
    }
    internal void SetLabel(string value)
    {
      label = value;
    }
    /// <summary>
    /// Gets the type of element.
    /// </summary>
    public override ElementType ElementType
    { get {
      return GemBox.Document.ElementType.CommentEnd;
    } }
    internal override Element CreateCopy(DocumentModel document)
    {
      // Passing true makes the cloned comment for the new document match the end marker; the
      // revision is copied rather than shared.
      return new CommentEnd(document, this.Comment.CloneForDocument(document, true)) {
        Revision = Revision?.Clone()
      };
    }
    internal override void Accept(IVisitor visitor)
    {
      visitor.VisitCommentEnd(this);
    }
  }
}
