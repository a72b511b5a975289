/*
 * Marks where a comment's range ends among a document's inlines, keeping its Comment plus an
 * anchor name read and written only through internal accessors.
 */
namespace GemBox.Document
{
	public sealed class CommentEnd : Inline
	{
		private Comment comment;

		private string anchorName;

		public Comment Comment => comment;

		public override ElementType ElementType => ElementType.CommentEnd;

		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// The field is assigned first, so the Comment property used here already returns the
			// passed comment.
			Comment.cudt(this);
		}

		internal string GetAnchorName()
		{
			return anchorName;
		}

		internal void SetAnchorName(string name)
		{
			anchorName = name;
		}

		internal override Element CloneToDocument(DocumentModel document)
		{
			CommentEnd commentEnd = new CommentEnd(document, Comment.cudw(document, isEnd: true));
			// When cvup() returns null, the null-conditional call hands null to cvuq instead of
			// throwing.
			commentEnd.cvuq(cvup()?.__nd2f00d54bba06308e85301a9());
			return commentEnd;
		}

		internal override void __nfb5ecfe5e80a4bde955500c2(InlineVisitor visitor)
		{
			visitor.__n1bab7a2b1cbd4aae78555c87(this);
		}
	}
}
