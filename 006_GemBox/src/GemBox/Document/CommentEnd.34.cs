/*
 * Marks where a comment's range ends within the inline content. The constructor stores the given
 * Comment and registers this element with it through SetEndReference, so every new CommentEnd,
 * cloned ones included, is linked to its comment.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment end 
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		private string id;

		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			comment.SetEndReference(this);
		}

		/// <summary>
		/// Gets a comment.
		/// </summary>
		/// <value>The comment.</value>
		public Comment Comment
		{
			get { return comment; }
		}

		internal string Id()
		{
			return id;
		}

		internal void Id(string value)
		{
			id = value;
		}

		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		internal override Element Clone(DocumentModel document)
		{
			// Passes false to RtfClone where CommentStart passes true; a null Revision stays null
			// on the copy.
			return new CommentEnd(document, this.Comment.RtfClone(document, false)) {Revision = this.Revision?.Clone()};
		}

		internal override void Visit(VisitorBase visitor)
		{
			visitor.VisitCommentEndElement(this);
		}
	}
}
