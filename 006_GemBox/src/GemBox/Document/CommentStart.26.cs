namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment start (mark that can be viewed within document text).
	/// </summary>
	/// <remarks>
	/// This type cannot be inherited.
	/// For more information see the <see href="http://www.ecma-international.org/publications/standards/Ecma-376.htm">ECMA-376 specification</see>.
	/// In order to add a new comment to the document please use the <see cref="Comment"/> class instead.
	/// </remarks>
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		/// <summary>
		/// Constructing a comment start registers it with its comment, so the comment can reach the
		/// marker that opens it.
		/// </summary>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.bixa(this);
		}

		/// <summary>
		/// Gets the comment to which this comment start refers.
		/// </summary>
		public Comment Comment
		{
			get
			{
				return this.comment;
			}
		}

		public override ElementType ElementType
		{
			get
			{
				return ElementType.CommentStart;
			}
		}

		/// <summary>
		/// Copies this marker into the target document together with a copy of its comment. The
		/// false flag sets this call apart from the comment end's copy, which passes true. Any
		/// revision is copied as well.
		/// </summary>
		internal override Element __n6702962ec4d73b70a56e752a(DocumentModel document)
		{
			return new CommentStart(document, this.Comment.bixe(document, false)) { Revision = this.Revision?.bmgi() };
		}

		/// <summary>
		/// Sends this marker to the visitor's comment-start handler; the comment end calls a
		/// different handler.
		/// </summary>
		internal override void __n51b518a4b220e340b3b99fa5(fhw visitor)
		{
			visitor.__n9a3b6071f6183f9501d1388d(this);
		}
	}
}
