/*
 * Marks where a comment's range stops within a document's inline content. Construction links the
 * marker back to its Comment, and cloning pairs a new marker with a cloned comment while copying
 * any revision.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Specifies a position where a comment ends in a document.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private Comment _comment;
		private string _label;
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			_comment = comment;
			// Back-links the comment to this marker so the comment can reach its end; a null
			// comment throws a NullReferenceException here.
			this.Comment.EndElement = this;
		}
		#region Public properties
		public Comment Comment
		{
			get { return _comment; }
		}
		internal string Label()
		{
			return _label;
		}
		internal void Label(string value)
		{
			_label = value;
		}
		#endregion
		#region Public overridden properties
		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}
		#endregion
		#region Internal overridden methods
		internal override Element Clone(DocumentModel document)
		{
			CommentEnd result = new CommentEnd(document, this.Comment.Clone(document, true));
			// A missing revision stays null rather than being cloned, so the copy carries the same
			// tracked-change state.
			result.Revision = (this.Revision == null) ? null : this.Revision.Clone();
			return result;
		}
		#endregion
		#region Internal methods
		internal override void Accept(IElementVisitor visitor)
		{
			visitor.VisitCommentEnd(this);
		}
		#endregion
	}
}
