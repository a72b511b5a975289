/*
 * Marks the end of a Comment's range among inline elements. It hands itself to that comment on
 * construction and keeps a text string that stays null until it is set internally.
 */
namespace GemBox.Document
{
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		private string commentText;

		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.bawu(this);
		}

		public Comment Comment => this.comment;

		internal string GetCommentText() => this.commentText;

		internal void SetCommentText(string text) => this.commentText = text;

		public override ElementType ElementType => ElementType.CommentEnd;

		internal override Element Clone(DocumentModel document)
		{
			// Passes true to the comment's bawu, where CommentStart passes false; a null Revision
			// stays null through the ?. operator.
			return new CommentEnd(document, this.Comment.bawu(document, true)) { Revision = this.Revision?.bdsn() };
		}

		internal override void Accept(ElementVisitor2 visitor)
		{
			visitor.__n49115f39d2327e90ff69245c(this);
		}
	}
}
