namespace GemBox.Document
{
	/// <summary>
	/// The end of a comment.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private Comment comment;
		private string rangeID;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Registers this marker as the comment's end, so the comment can reach its closing
			// marker; the constructor throws if comment is null.
			this.Comment.SetIsEnd(this);
		}

		/// <summary>
		/// Gets the corresponding <see cref="Comment"/>.
		/// </summary>
		public Comment Comment => comment;

		/// <summary>
		/// Range ID stays null until set, and cloning does not carry it over.
		/// </summary>
		internal string GetRangeID() => rangeID;
		internal void SetRangeID(string value) => rangeID = value;

		public override ElementType ElementType => ElementType.CommentEnd;

		internal override Element CloneCore(DocumentModel model)
		{
			// The clone is built around a copy of the comment in the target model, and passing
			// true marks that copy as coming from the end side.
			var newContent = new CommentEnd(model, this.Comment.CloneCore(model, true));
			newContent.SetAnnotation(GetAnnotation()?.Clone());
			return newContent;
		}

		internal override void Accept(ElementVisitor visitor) => visitor.Visit(this);
	}
}
