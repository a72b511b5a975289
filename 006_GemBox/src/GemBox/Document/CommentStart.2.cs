namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment start.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		/// <summary>
		/// Initializes a new instance of the CommentStart class.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="comment">The corresponding comment.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// The constructor links this marker to its comment through RefStart.
			this.Comment.RefStart(this);
		}


		/// <summary>
		/// Gets the corresponding comment.
		/// </summary>
		public Comment Comment
		{
			get { return comment; }
		}

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}


		internal override Element Clone(DocumentModel targetDocument)
		{
			// CloneInternal is called with false here and with true for the end marker, so the two
			// markers ask for the comment copy differently.
			var clone = new CommentStart(targetDocument, Comment.CloneInternal(targetDocument, false));
			clone.SetFormat(GetFormat()?.Clone());
			return clone;
		}

		internal override void EnumerateChildren(ElementVisitor enumerator)
		{
			enumerator.Visit(this);
		}
	}
}
