#pragma warning disable 1591

namespace GemBox.Document
{
	/// <summary>
	/// Represents an inline at which a <see cref="Comment"/> begins.
	/// </summary>
	public sealed class CommentStart
		: Inline
	{
		private readonly Comment comment;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> in which the element will be created.</param>
		/// <param name="comment">The <see cref="Comment"/> that begins at this inline.</param>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;

			// Registers this start marker with its comment. The field must already be set, since
			// the property read here returns it.
			this.Comment.bhpu(this);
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

		#region Element overrides

		/// <summary>
		/// Gets the type of the document element.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		#endregion

		#region Model-Tree synchronization

		/// <summary>
		/// Return a shallow copy of element.
		/// </summary>
		internal override Element __ne15bcafaf2d454e8acfe87f8(DocumentModel document)
		{
			// The copy gets the comment through bhpy with false, unlike the end marker which
			// passes true. A tracked change is copied only when one is present.
			return new CommentStart(document, Comment.bhpy(document, false)) {
					Revision = this.Revision?.blay()
				};
		}

		internal override void __n574e34b6c1754c00c0443f0f(aoy visitor)
		{
			// Dispatches to the visitor member for comment starts.
			visitor.__n8ca0ed2292ca9f4f1572927e(this);
		}

		#endregion
	}
}
