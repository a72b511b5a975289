namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment range end.
	/// </summary>
	/// <seealso cref="Comment"/>
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		private string text;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">Parent document.</param>
		/// <param name="comment">Parent comment.</param>
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			// The constructor registers this end with its comment, so every new instance is
			// recorded there and the constructor fails when comment is null.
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

		/// <summary>
		/// Text is kept separately and is not copied by Clone.
		/// </summary>
		internal string Text()
		{
			return this.text;
		}

		internal void Text(string value)
		{
			this.text = value;
		}

		/// <inheritdoc/>
		public override ElementType ElementType
		{
			get
			{
				return GemBox.Document.ElementType.CommentEnd;
			}
		}

		internal override Element Clone(DocumentModel targetDocument)
		{
			// Passing true identifies this as the end marker; the returned comment becomes the
			// parent in the target document.
			var retVal = new CommentEnd(targetDocument, this.Comment.AddSelfToComment(targetDocument, true));

			// The format is cloned so the copy never shares a character format object with the
			// source; null stays null.
			retVal.SetSmallProperties(this.GetCharacterFormat()?.Clone());

			return retVal;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.VisitCommentEnd(this);
		}
	}
}
