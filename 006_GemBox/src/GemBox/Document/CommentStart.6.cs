namespace GemBox.Document
{
	#region CommentStart

	/// <summary>
	/// Represents an inline element that marks the start of a comment.
	/// </summary>
	[ElementSerializationTag(null, typeof(Comment))]
	public sealed class CommentStart : Inline
	{
		#region Fields

		private readonly Comment comment;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Registering as the comment's start runs last in the constructor, so the comment
			// always points back at a marker whose comment field is already set.
			this.Comment.SetStart(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the comment of this <see cref="CommentStart"/>.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		#endregion

		#region Public methods

		#region ElementType

		/// <inheritdoc/>
		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		#endregion

		#region Clone

		internal override Element Clone(DocumentModel cloneDocument)
		{
			// Passing false asks Comment.Clone for the start-side copy, while CommentEnd passes
			// true.
			CommentStart clone = new CommentStart(cloneDocument, this.Comment.Clone(cloneDocument, false));
			// Missing formatting stays null in the clone.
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
