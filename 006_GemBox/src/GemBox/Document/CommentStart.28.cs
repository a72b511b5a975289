namespace GemBox.Document
{
  /// <summary>
  /// Represents the start of the comment that is visible in the body of the document.
  /// </summary>
  /// <threadsafety instance="false"/>
  public sealed partial class CommentStart : Inline
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CommentStart"/> class.
    /// </summary>
    /// <param name="document">The document in which the comment start is placed.</param>
    /// <param name="comment">The corresponding comment.</param>
    public CommentStart(DocumentModel document,
      Comment comment) : base(document)
    {
      // The field must be set before the next line, because Comment reads it back.
      ownerComment = comment;
      // Links this start back to its comment, so building the marker also updates the comment it
      // belongs to.
      this.Comment.SetStart(this);
    }
    /// <summary>
    /// Gets the corresponding comment.
    /// </summary>
    public Comment Comment
    { get {
      return ownerComment;
    } }
    /// <summary>
    /// Gets the type of element.
    /// </summary>
    public override ElementType ElementType
    { get {
      return GemBox.Document.ElementType.CommentStart;
    } }
    internal override Element CreateCopy(DocumentModel document)
    {
      // Passing false makes the cloned comment match the start marker, the counterpart of the end
      // marker's true; the revision is copied rather than shared.
      return new CommentStart(document, this.Comment.CloneForDocument(document, false)) {
        Revision = Revision?.Clone()
      };
    }
    internal override void Accept(IVisitor visitor)
    {
      visitor.VisitCommentStart(this);
    }
  }
}
