/*
 * Inline marker for where a comment's range starts, mirroring the end marker: construction calls
 * SetStart on the comment, and cloning copies the comment with isEnd false.
 */
namespace GemBox.Document
{
	public sealed partial class CommentStart : Inline
	{
		public Comment Comment => comment;

		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			Comment.SetStart(this);
		}

		public override ElementType ElementType => GemBox.Document.ElementType.CommentStart;

		internal override Element CloneTo(DocumentModel document)
		{
			CommentStart commentStart = new CommentStart(document, Comment.CloneFor(document, isEnd: false));
			// When extra data is present, the copy gets its own clone of it; when it is null, null
			// is passed on.
			commentStart.SetExtraData(GetExtraData()?.Clone());
			return commentStart;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
