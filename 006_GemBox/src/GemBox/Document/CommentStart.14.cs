namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment range start element.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// Registers itself with the comment during construction, so every start marker is
			// linked to its comment.
			this.Comment.AddCommentStart(this);
		}

		/// <summary>
		/// Gets the comment this element is associated with.
		/// </summary>
		public Comment Comment
		{
			get { return comment; }
		}

		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		internal override Element Clone(DocumentModel destinationDocument)
		{
			// Passes false so the comment clone is made from the start side.
			return new CommentStart(destinationDocument, this.Comment.CloneComment(destinationDocument, false))
			{
				Revision = this.Revision?.Clone()
			};
		}

		internal override void AcceptVisitor(DocumentVisitor visitor)
		{
			visitor.VisitCommentStartElement(this);
		}

		private readonly Comment comment;
	}
}
