namespace GemBox.Document
{
	#region CommentEnd

	/// <summary>
	/// Represents an inline element that marks the end of a comment.
	/// </summary>
	[ElementSerializationTag(null, typeof(Comment))]
	public sealed class CommentEnd : Inline
	{
		#region Fields

		private readonly Comment comment;
		/// <summary>
		/// Unlike the comment, the bookmark id can change after construction and stays null until
		/// set.
		/// </summary>
		private string bookmarkId;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// The comment is linked only after the field is set, so the comment points back at a
			// fully assigned end marker; there is no check for a null comment.
			this.Comment.Set(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the comment of this <see cref="CommentEnd"/>.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		#endregion

		#region Internal properties

		internal string BookmarkId()
		{
			return this.bookmarkId;
		}

		internal void BookmarkId(string value)
		{
			this.bookmarkId = value;
		}

		#endregion

		#region Public methods

		#region ElementType

		/// <inheritdoc/>
		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		#endregion

		#region Clone

		internal override Element Clone(DocumentModel cloneDocument)
		{
			// The clone gets its own copy of the comment, created with true here and false in
			// CommentStart, so each marker passes its own role to Comment.Clone.
			CommentEnd clone = new CommentEnd(cloneDocument, this.Comment.Clone(cloneDocument, true));
			// Formatting is copied only when present; a null value is passed on as null.
			clone.SetFrench(this.GetFrench()?.Clone());
			
			return clone;
		}

		#endregion

		#region Accept

		internal override void Accept(Firebrush visitor)
		{
			visitor.Visit(this);
		}

		#endregion

		#endregion
	}

	#endregion
}
