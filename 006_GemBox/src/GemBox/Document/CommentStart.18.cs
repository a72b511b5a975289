namespace GemBox.Document
{
	/// <summary>
	/// Represents a flow element that indicates a start of comment's range.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class with the specified comment.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="comment">The comment.</param>
		/// <exception cref="System.ArgumentNullException">document, comment</exception>
		/// <exception cref="System.ArgumentException">
		/// The document must be equal to the comment's owner document.
		/// or
		/// The element cannot belong to more than a single document.
		/// or
		/// The element cannot belong to more than a single collection.
		/// </exception>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			// This field must be assigned before the next line, which reaches the comment through
			// the Comment property.
			this.comment = comment;
			this.Comment.AddEndMarker(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets comment, with which comment start marker is associated.
		/// </summary>
		public Comment Comment => comment;

		#endregion

		#region Element overrides
		/// <summary>
		/// Gets the <see cref="GemBox.Document.ElementType">type</see> of the element.
		/// </summary>
		public override ElementType ElementType => ElementType.CommentStart;

		#endregion

		internal sealed override Element Clone(DocumentModel ownerDocument)
		{
			// This mirrors the end marker's clone but passes false as the flag.
			var clone = new CommentStart(ownerDocument, this.Comment.AddEndMarker(ownerDocument, false));
			// The copy gets its own revision object, and a missing revision stays null.
			clone.Revision = this.Revision?.Clone();
			return clone;
		}

		internal sealed override void Accept(ElementVisitor visitor) => visitor.VisitCommentStart(this);

		#region Fields

		private readonly Comment comment;

		#endregion
	}
}
