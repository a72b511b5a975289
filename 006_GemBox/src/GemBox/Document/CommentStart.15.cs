namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment range start.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private Comment comment;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> where the new <see cref="CommentStart"/> belongs to.</param>
		/// <param name="comment">The target comment.</param>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// Registers this marker as the comment's start; the field is set first because the
			// property reads it.
			this.Comment.SetStart(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the target comment which start is this.
		/// </summary>
		public Comment Comment => this.comment;

		#endregion

		#region Overrides

		/// <summary>
		/// Gets an element type.
		/// </summary>
		public override ElementType ElementType => ElementType.CommentStart;

		internal override Element Clone(DocumentModel targetDocument)
		{
			// Passes false so the comment clone is resolved as the start side, paired with the end
			// copy passing true.
			var result = new CommentStart(targetDocument,
				this.Comment.GetClone(targetDocument, false))
			{
				Revision = this.Revision?.Clone()
			};

			return result;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion
	}
}
