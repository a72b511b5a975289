namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment end.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		private string rts;

		/// <summary>
		/// Initializes a new instance of the CommentEnd class.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="comment">The corresponding comment.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// The constructor registers this marker with its comment through RefEnd, so creating
			// the marker is enough to link both sides.
			this.Comment.RefEnd(this);
		}


		/// <summary>
		/// Gets the corresponding comment.
		/// </summary>
		public Comment Comment
		{
			get { return comment; }
		}

		internal string GetRts()
		{
			return rts;
		}

		/// <summary>
		/// The end marker's extra text is stored as given, with no check; GetRts returns null until
		/// it is set.
		/// </summary>
		internal void SetRts(string value)
		{
			this.rts = value;
		}

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}


		internal override Element Clone(DocumentModel targetDocument)
		{
			// The clone gets a comment produced by CloneInternal with true, while the start marker
			// passes false; the rts text is not carried to the clone.
			var clone = new CommentEnd(targetDocument, Comment.CloneInternal(targetDocument, true));
			clone.SetFormat(GetFormat()?.Clone());
			return clone;
		}

		internal override void EnumerateChildren(ElementVisitor enumerator)
		{
			enumerator.Visit(this);
		}
	}
}
