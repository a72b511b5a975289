namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment end type.
	/// </summary>
	/// <remarks>
	/// This type cannot be inherited.
	/// </remarks>
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		private string applicationData;

		/// <summary>
		/// Constructing a comment end registers it with its comment, so the comment can reach the
		/// marker that closes it.
		/// </summary>
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.bixb(this);
		}

		/// <summary>
		/// Gets the comment to which this comment end refers.
		/// </summary>
		public Comment Comment
		{
			get
			{
				return this.comment;
			}
		}

		internal string bixz()
		{
			return this.applicationData;
		}

		internal void biya(string applicationData)
		{
			this.applicationData = applicationData;
		}

		public override ElementType ElementType
		{
			get
			{
				return ElementType.CommentEnd;
			}
		}

		/// <summary>
		/// Copies this marker into the target document, bringing a copy of its comment along. The
		/// flag passed here is true, while the comment start passes false, so the two markers are
		/// told apart when the comment is copied. Any revision is copied too.
		/// </summary>
		internal override Element __n6702962ec4d73b70a56e752a(DocumentModel document)
		{
			return new CommentEnd(document, this.Comment.bixe(document, true)) { Revision = this.Revision?.bmgi() };
		}

		internal override void __n51b518a4b220e340b3b99fa5(fhw visitor)
		{
			visitor.__n95ac352c08e769b06744b2f3(this);
		}
	}
}
