namespace GemBox.Document
{
	#region Using directives


	#endregion

	/// <summary>
	/// Represents an inline element that marks the start of a comment.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		#region Fields

		private readonly Comment comment;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// The comment must be non-null; the back-link to this marker is set as the last
			// constructor step.
			this.Comment.SetCommentStart(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the comment that is started by this inline element.
		/// </summary>
		public Comment Comment => this.comment;

		#endregion

		#region Base overrides

		/// <inheritdoc/>
		public override ElementType ElementType => ElementType.CommentStart;

		internal override Element Clone(DocumentModel newModel)
		{
			// The clone is bound to a new dummy comment in newModel, with false passed for a start
			// marker.
			var inline = new CommentStart(newModel, this.Comment.CreateDummyStart(newModel, false));
			inline.SetRevisionData(this.GetRevisionData()?.Clone());
			return inline;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}
		#endregion
	}
}
