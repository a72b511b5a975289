namespace GemBox.Document
{
	/// <summary>
	/// Represents comment end mark inline element.
	/// </summary>
	/// <remarks>
	/// <p><b>CommentEnd</b> element is the inline element that marks the comment end to which it refers through the <see cref="P:GemBox.Document.CommentEnd.Comment"/> property by default.</p>
	/// </remarks>
	public sealed partial class CommentEnd : Inline
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:GemBox.Document.CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="comment">The comment that is referenced by this comment end.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			// The comment must be stored before AttachMark runs, because the Comment property
			// reads this field; a null comment fails on that call.
			this.comment = comment;
			this.Comment.AttachMark(this);
		}

		/// <summary>
		/// Gets the <see cref="T:GemBox.Document.Comment"/> that is referenced by current comment end.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		/// <summary>
		/// The tag is kept only on the end mark and is not copied by CloneInternal.
		/// </summary>
		internal string GetTag()
		{
			return tag;
		}

		internal void SetTag(string value)
		{
			tag = value;
		}

		/// <summary>
		/// Gets the type of current element as <see cref="F:GemBox.Document.ElementType.CommentEnd"/>.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		internal override Element CloneInternal(DocumentModel document)
		{
			// Cloning the comment with true, unlike the start mark, gives each copy its own
			// comment in the target document; the revision is copied only when present.
			return new CommentEnd(document, Comment.Clone(document, true)) { Revision = Revision?.Clone() };
		}

		/// <summary>
		/// Each concrete element dispatches itself so the visitor picks the CommentEnd overload.
		/// </summary>
		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
