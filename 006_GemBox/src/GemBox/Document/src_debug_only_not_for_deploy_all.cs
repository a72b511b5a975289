/*
 * Two inline markers bound the range of a Comment, and each constructor stores the comment and
 * registers the marker with it: CommentStart through cuqc, CommentEnd through cuqd. Clone builds
 * the marker in another document from Comment.cuqg, passing true for the end and false for the
 * start, and copies over the value read by cwjb.
 */
namespace GemBox.Document
{
	public sealed class CommentEnd : Inline
	{
		private Comment comment;
		/// <summary>
		/// Starts null and is not carried over by Clone.
		/// </summary>
		private string markerName;

		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Comment reads the field assigned just above, so a null comment throws here.
			this.Comment.cuqd(this);
		}
	
		public Comment Comment => this.comment;

		internal string GetMarkerName()
		{
			return this.markerName;
		}

		internal void SetMarkerName(string element)
		{
			this.markerName = element;
		}

		public override ElementType ElementType => ElementType.CommentEnd;


		internal override Element Clone(DocumentModel document)
		{
			CommentEnd element = new CommentEnd(document, this.Comment.cuqg(document, true));
			// When cwjb returns null, the null-conditional passes null to cwjc.
			element.cwjc(this.cwjb()?.__n21223ba93f3f2a79dedc19ab());
			return element;
		}

		internal override void AcceptVisitor(ElementVisitor visitor)
		{
			visitor.__nc7e0d50226e6cfdf39f4390f(this);
		}
	}
	public sealed class CommentStart : Inline
	{
		private Comment comment;

		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			this.Comment.cuqc(this);
		}
	
		public Comment Comment => this.comment;

		public override ElementType ElementType => ElementType.CommentStart;


		internal override Element Clone(DocumentModel document)
		{
			CommentStart element = new CommentStart(document, this.Comment.cuqg(document, false));
			element.cwjc(this.cwjb()?.__n21223ba93f3f2a79dedc19ab());
			return element;
		}

		internal override void AcceptVisitor(ElementVisitor visitor)
		{
			visitor.__nc7e0d50226e6cfdf39f4390f(this);
		}
	
	}
}
