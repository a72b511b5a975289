/*
 * Inline marker for where a comment's range ends; the constructor links it back to its comment, so
 * the comment and its end refer to each other.
 */
namespace GemBox.Document
{
	public sealed partial class CommentEnd : Inline
	{
		public Comment Comment => comment;

		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			Comment.SetEnd(this);
		}

		internal string GetSourceId()
		{
			return sourceId;
		}

		internal void SetSourceId(string value)
		{
			sourceId = value;
		}

		public override ElementType ElementType => GemBox.Document.ElementType.CommentEnd;

		internal override Element CloneTo(DocumentModel document)
		{
			// The copy is built against a clone of the comment made for the target document,
			// passing true for the isEnd flag.
			CommentEnd commentEnd = new CommentEnd(document, Comment.CloneFor(document, true));
			commentEnd.SetExtraData(GetExtraData()?.Clone());
			return commentEnd;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
