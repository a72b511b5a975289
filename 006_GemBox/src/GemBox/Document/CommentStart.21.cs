/*
 * Marks the start of a Comment's range among inline elements and hands itself to that comment on
 * construction; it mirrors CommentEnd but keeps no text.
 */
namespace GemBox.Document
{
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.bawu(this);
		}

		public Comment Comment => this.comment;

		public override ElementType ElementType => ElementType.CommentStart;

		internal override Element Clone(DocumentModel document)
		{
			// Cloning passes false to bawu with the target document, and copies Revision only when
			// it is set.
			return new CommentStart(document, this.Comment.bawu(document, false)) { Revision = this.Revision?.bdsn() };
		}

		internal override void Accept(ElementVisitor2 visitor)
		{
			visitor.__n49115f39d2327e90ff69245c(this);
		}
	}
}
