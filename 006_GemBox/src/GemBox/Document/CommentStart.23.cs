namespace GemBox.Document
{
	/// <summary>
	/// Represents the comment start inline element.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		#region Constructors

		/// <summary>
		/// Constructing the start marker registers it with its comment, so it is tied to that
		/// comment from creation.
		/// </summary>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.OnCommentStartAdded(this);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the comment.
		/// </summary>
		public Comment Comment
		{
			get { return comment; }
		}

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <value>The type of the element.</value>
		public override ElementType ElementType
		{
			get { return GemBox.Document.ElementType.CommentStart; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates a new element that is a copy of the current element.
		/// </summary>
		/// <param name="document">The document that would contain the cloned element.</param>
		/// <returns>A new element that is a copy of this element.</returns>
		internal override Element Clone(DocumentModel document)
		{
			// Passing false marks this as the start-marker clone; the shared lookup lets the later
			// end-marker clone reuse the same copied comment.
			return new CommentStart(document, this.Comment.GetOrCloneComment(document, false))
			{
				Revision = this.Revision?.Clone(),
			};
		}

		#endregion

		internal override void AcceptVisitor(DocumentWriter writer)
		{
			writer.VisitCommentStartElement(this);
		}
	}
}
