namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment range start.
	/// </summary>
	/// <seealso cref="Comment"/>
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">Parent document.</param>
		/// <param name="comment">Parent comment.</param>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			// The field is set before registration, since Comment reads it.
			this.comment = comment;
			this.Comment.AddSelfToComment(this);
		}

		/// <summary>
		/// Gets parent comment.
		/// </summary>
		public Comment Comment
		{
			get
			{
				return this.comment;
			}
		}

		/// <inheritdoc/>
		public override ElementType ElementType
		{
			get
			{
				return GemBox.Document.ElementType.CommentStart;
			}
		}

		internal override Element Clone(DocumentModel targetDocument)
		{
			// Passing false identifies this as the start marker, matching CommentEnd passing true.
			var retVal = new CommentStart(targetDocument, this.Comment.AddSelfToComment(targetDocument, false));

			// Formatting is copied as an independent clone, or left unset when the source has
			// none.
			retVal.SetSmallProperties(this.GetCharacterFormat()?.Clone());

			return retVal;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.VisitCommentStart(this);
		}
	}
}
