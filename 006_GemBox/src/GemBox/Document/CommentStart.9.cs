namespace GemBox.Document
{
	/// <summary>
	/// The start of a comment.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private Comment comment;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Registers this marker as the comment's start, so a null comment throws here.
			this.Comment.SetIsStart(this);
		}

		/// <summary>
		/// Gets the corresponding <see cref="Comment"/>.
		/// </summary>
		public Comment Comment => comment;

		public override ElementType ElementType => ElementType.CommentStart;

		internal override Element CloneCore(DocumentModel model)
		{
			// A fresh comment copy is made for the target model, and passing false marks it as
			// coming from the start side.
			var newContent = new CommentStart(model, this.Comment.CloneCore(model, false));
			// The annotation is copied only when one exists.
			newContent.SetAnnotation(GetAnnotation()?.Clone());
			return newContent;
		}

		internal override void Accept(ElementVisitor visitor) => visitor.Visit(this);
	}
}
