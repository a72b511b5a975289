namespace GemBox.Document
{
	/// <summary>
	/// Represents a flow element that indicates an end of comment's range.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class with the specified comment.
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
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// Registering with the comment happens after the field is set, because the call goes
			// through the Comment property, which reads that field.
			this.Comment.AddEndMarker(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets comment, with which comment end marker is associated.
		/// </summary>
		public Comment Comment => comment;

		#endregion

		#region Methods

		internal string CommentText() => commentIdString;

		internal void CommentText(string value) => commentIdString = value;

		#endregion

		#region Element overrides

		/// <summary>
		/// Gets the <see cref="GemBox.Document.ElementType">type</see> of the element.
		/// </summary>
		public override ElementType ElementType => ElementType.CommentEnd;

		#endregion

		internal sealed override Element Clone(DocumentModel ownerDocument)
		{
			// The comment for the clone is obtained from the source comment for the target
			// document, with true as the flag. The new marker then registers itself with that
			// comment through the constructor.
			var clone = new CommentEnd(ownerDocument, this.Comment.AddEndMarker(ownerDocument, true));
			// The revision is cloned, not shared, so the copy keeps its own tracked-change state.
			// A null revision stays null.
			clone.Revision = this.Revision?.Clone();
			return clone;
		}

		/// <summary>
		/// Double dispatch lets the visitor handle end markers separately from other inlines.
		/// </summary>
		internal sealed override void Accept(ElementVisitor visitor) => visitor.VisitCommentEnd(this);
		#region Fields

		private readonly Comment comment;
		/// <summary>
		/// This value is only stored here and returned by CommentText. It is not set by the
		/// constructor or by cloning.
		/// </summary>
		private string commentIdString;

		#endregion
	}
}
