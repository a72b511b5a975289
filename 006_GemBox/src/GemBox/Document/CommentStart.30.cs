/*
 * Marks where a comment's range begins, mirroring the end marker. Construction registers the
 * marker on its Comment, cloning wraps a cloned comment with a new start marker, and visitors
 * receive it through VisitCommentStart.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Specifies a position where a comment begins in a document.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private Comment _comment;
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			_comment = comment;
			// Back-links the comment to this marker; a null comment throws a
			// NullReferenceException here.
			this.Comment.StartElement = this;
		}
		#region Public properties
		public Comment Comment
		{
			get { return _comment; }
		}
		#endregion
		#region Public overridden properties
		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}
		#endregion
		#region Internal overridden methods
		internal override Element Clone(DocumentModel document)
		{
			// The new marker's constructor attaches itself to the cloned comment, so the original
			// comment's start link is left untouched.
			CommentStart result = new CommentStart(document, this.Comment.Clone(document, false));
			result.Revision = (this.Revision == null) ? null : this.Revision.Clone();
			return result;
		}
		#endregion
		#region Internal methods
		internal override void Accept(IElementVisitor visitor)
		{
			visitor.VisitCommentStart(this);
		}
		#endregion
	}
}
