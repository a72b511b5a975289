namespace GemBox.Document
{
	/// <summary>
	/// Represents comment start as inline element in <see cref="DocumentElement"/>.
	/// </summary>
	public sealed class CommentStart : Inline {
		private readonly Comment comment;

		#region Constructors

		/// <summary>
		/// Registers this marker as the comment's start, so the comment can reach its start from
		/// the marker.
		/// </summary>
		public CommentStart(DocumentModel document, Comment comment) : base(document) {
			this.comment = comment;

			this.Comment.__SetStart(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a <see cref="Comment"/> that is associated with current comment start.
		/// </summary>
		public Comment Comment {
			get { return comment; }
		}

		#endregion
		
		#region Overrides

		/// <inheritdoc />
		public override ElementType ElementType {
			get { return ElementType.CommentStart; }
		}

		internal override Element CloneElement(DocumentModel document) {
			// Passes false where CommentEnd passes true, so each marker clones the comment with a
			// different flag.
			CommentStart cloned = new CommentStart(document, this.Comment.DeepClone(document, false));
			// Bookmark info is deep-cloned when present, and a null value is kept as null.
			cloned.SetBookmarkInfo(this.GetBookmarkInfo()?.DeepClone());

			return cloned;
		}

		internal override void Accept(ElementVisitor visitor) {
			visitor.VisitCommentStart(this);
		}

		#endregion
	}
}
