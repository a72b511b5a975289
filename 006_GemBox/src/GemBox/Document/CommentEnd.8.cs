namespace GemBox.Document
{
	#region Using directives


	#endregion

	/// <summary>
	/// Represents an inline element that marks the end of a comment.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		#region Fields

		private readonly Comment comment;
		private string text;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			// The comment is stored before SetCommentEnd is called, so the Comment property
			// already returns it while the comment links back to this marker.
			this.comment = comment;
			// A null comment throws here, so a CommentEnd never exists without a comment that
			// points back to it.
			this.Comment.SetCommentEnd(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the comment that is ended by this inline element.
		/// </summary>
		public Comment Comment => this.comment;

		#endregion

		#region Implementation

		internal string GetText()
		{
			return this.text;
		}

		internal void SetText(string value)
		{
			this.text = value;
		}

		#endregion

		#region Base overrides

		/// <inheritdoc/>
		public override ElementType ElementType => ElementType.CommentEnd;

		internal override Element Clone(DocumentModel newModel)
		{
			// The clone does not share the source comment; it is bound to a new dummy comment in
			// newModel, with true passed for an end marker.
			var inline = new CommentEnd(newModel, this.Comment.CreateDummyStart(newModel, true));
			// Revision data is cloned rather than shared, and stays null when the source has none.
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
