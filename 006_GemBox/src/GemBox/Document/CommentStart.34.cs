/*
 * Marks where a comment's range starts within the inline content. The constructor stores the
 * Comment and registers this element with it through SetStartReference, and Clone repeats that on
 * the copied comment.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment start 
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			comment.SetStartReference(this);
		}

		/// <summary>
		/// Gets a comment.
		/// </summary>
		/// <value>The comment.</value>
		public Comment Comment
		{
			get { return comment; }
		}

		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		internal override Element Clone(DocumentModel document)
		{
			// The true argument to RtfClone sets this start-side copy apart from CommentEnd's; a
			// missing revision is left null.
			return new CommentStart(document, this.Comment.RtfClone(document, true)) {Revision = this.Revision?.Clone()};
		}

		internal override void Visit(VisitorBase visitor)
		{
			visitor.VisitCommentStartElement(this);
		}
	}
}
