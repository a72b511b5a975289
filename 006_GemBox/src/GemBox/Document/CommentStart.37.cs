namespace GemBox.Document
{
    /// <summary>
    /// Represents a comment start mark inline element.
    /// </summary>
    /// <remarks>
    /// <p><b>CommentStart</b> element is the inline element that marks the comment start to which it refers through the <see cref="P:GemBox.Document.CommentStart.Comment"/> property by default.</p>
    /// </remarks>
    public sealed partial class CommentStart : Inline
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:GemBox.Document.CommentStart"/> class.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="comment">The comment that is referenced by this comment start.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Registering with the comment makes this mark reachable from it; the field is
			// assigned first since the property reads it.
			this.Comment.AttachMark(this);
		}

		/// <summary>
		/// Gets the <see cref="T:GemBox.Document.Comment"/> that is referenced by current comment start.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		/// <summary>
		/// Gets the type of current element as a <see cref="F:GemBox.Document.ElementType.CommentStart"/>.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		internal override Element CloneInternal(DocumentModel document)
		{
			// The false flag on Clone is what distinguishes a start-mark copy from an end-mark
			// copy; a missing revision stays null.
			return new CommentStart(document, Comment.Clone(document, false)) { Revision = Revision?.Clone() };
		}

		/// <summary>
		/// Dispatch selects the CommentStart overload on the visitor.
		/// </summary>
		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
