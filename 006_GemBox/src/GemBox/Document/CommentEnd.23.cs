namespace GemBox.Document
{
	/// <summary>
	/// Represents the comment end inline element.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		private string label;

		#region Constructors

		/// <summary>
		/// Constructing the end marker registers it with its comment, so an end marker never exists
		/// unattached; the comment itself is not null-checked here.
		/// </summary>
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.OnCommentEndAdded(this);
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
			get { return GemBox.Document.ElementType.CommentEnd; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The label is unset until assigned and has no other meaning in this class.
		/// </summary>
		internal string Label()
		{
			return label;
		}

		internal void Label(string value)
		{
			label = value;
		}

		/// <summary>
		/// Creates a new element that is a copy of the current element.
		/// </summary>
		/// <param name="document">The document that would contain the cloned element.</param>
		/// <returns>A new element that is a copy of this element.</returns>
		internal override Element Clone(DocumentModel document)
		{
			// Passing true marks this as the end-marker clone, so the start and end clones share
			// one comment in the target document.
			return new CommentEnd(document, this.Comment.GetOrCloneComment(document, true))
			{
				Revision = this.Revision?.Clone(),
			};
		}

		#endregion

		internal override void AcceptVisitor(DocumentWriter writer)
		{
			writer.VisitCommentEndElement(this);
		}
	}
}
