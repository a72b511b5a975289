#pragma warning disable 1591

namespace GemBox.Document
{
	/// <summary>
	/// Represents an inline at which a <see cref="Comment"/> ends.
	/// </summary>
	public sealed class CommentEnd
		: Inline
	{
		private readonly Comment comment;
		private string commentId;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> in which the element will be created.</param>
		/// <param name="comment">The <see cref="Comment"/> that ends at this inline.</param>
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;

			// Registers this end marker with its comment. The field is assigned first because the
			// property read here returns that field.
			this.Comment.bhpv(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets an <see cref="Comment"/>.
		/// </summary>
		public Comment Comment
		{
			get { return comment; }
		}

		#endregion

		/// <summary>
		/// The id is kept apart from the comment object, is null until SetCommentId runs, and is
		/// not carried over when the element is copied.
		/// </summary>
		internal string GetCommentId()
		{
			return commentId;
		}

		internal void SetCommentId(string value)
		{
			commentId = value;
		}

		#region Element overrides

		/// <summary>
		/// Gets the type of the document element.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		#endregion

		#region Model-Tree synchronization

		/// <summary>
		/// Return a shallow copy of element.
		/// </summary>
		internal override Element __ne15bcafaf2d454e8acfe87f8(DocumentModel document)
		{
			// The copy gets the comment through bhpy with true, unlike the start marker which
			// passes false. Any tracked change is copied through blay, and a null revision stays
			// null.
			return new CommentEnd(document, Comment.bhpy(document, true)) { Revision = this.Revision?.blay() };
		}

		internal override void __n574e34b6c1754c00c0443f0f(aoy visitor)
		{
			// Dispatches to the visitor member for comment ends, so visitors can treat start and
			// end markers differently.
			visitor.__n161cfc0b60dcf463610e46b0(this);
		}

		#endregion
	}

}
