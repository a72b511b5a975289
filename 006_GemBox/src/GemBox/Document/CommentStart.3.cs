/*
 * Marks where a comment's range starts among a document's inlines, mirroring CommentEnd but
 * without an anchor name and cloning with isEnd false.
 */
namespace GemBox.Document
{
	public sealed class CommentStart : Inline
	{
		private Comment comment;

		public Comment Comment => comment;

		public override ElementType ElementType => ElementType.CommentStart;

		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// Reads the property only after the field is set, so the passed comment receives this
			// start marker.
			Comment.cuds(this);
		}

		internal override Element CloneToDocument(DocumentModel document)
		{
			CommentStart commentStart = new CommentStart(document, Comment.cudw(document, isEnd: false));
			commentStart.cvuq(cvup()?.__nd2f00d54bba06308e85301a9());
			return commentStart;
		}

		internal override void __nfb5ecfe5e80a4bde955500c2(InlineVisitor visitor)
		{
			visitor.__n1bab7a2b1cbd4aae78555c87(this);
		}
	}
}
