namespace GemBox.Document
{
	/// <summary>
	/// Represents comment end as inline element in <see cref="DocumentElement"/>.
	/// </summary>
	public sealed class CommentEnd : Inline	{
		private readonly Comment comment;
		private string name;

		#region Constructors

		/// <summary>
		/// The constructor registers this marker as the comment's end, so creating a second end for
		/// the same comment re-points it away from the first.
		/// </summary>
		public CommentEnd(DocumentModel document, Comment comment) : base(document) {
			this.comment = comment;

			this.Comment.__SetEnd(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a <see cref="Comment"/> that is associated with current comment end.
		/// </summary>
		public Comment Comment {
			get { return comment; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// This name is kept only on the end marker. CommentStart has no equivalent.
		/// </summary>
		internal string GetName() {
			return name;
		}

		internal void SetName(string value) {
			this.name = value;
		}

		#endregion
		
		#region Overrides

		/// <inheritdoc />
		public override ElementType ElementType {
			get { return ElementType.CommentEnd; }
		}

		internal override Element CloneElement(DocumentModel document) {
			// Copies the comment together with the marker. The true flag differs from
			// CommentStart, which passes false.
			CommentEnd cloned = new CommentEnd(document, this.Comment.DeepClone(document, true));
			// The bookmark info is deep-cloned, so the copy never shares it with the source. Null
			// stays null.
			cloned.SetBookmarkInfo(this.GetBookmarkInfo()?.DeepClone());

			return cloned;
		}

		internal override void Accept(ElementVisitor visitor) {
			visitor.VisitCommentEnd(this);
		}

		#endregion
	}
}
