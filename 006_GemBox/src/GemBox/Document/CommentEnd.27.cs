/*
 * Marks where a comment's range ends, as an inline element in a document model. Each instance
 * holds one Comment and hands itself to it through bbgr when built. It also keeps an internal
 * label string that other code sets and reads. Cloning passes true to the comment's bbgr overload.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment end element in a document.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private Comment comment;
		/// <summary>
		/// Stored as given with no checks; it stays null until SetLabel is called.
		/// </summary>
		private string label;

		#region Constructors

		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Must follow the field assignment because the Comment property reads that field;
			// reversed, bbgr would be called on null.
			this.Comment.bbgr(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the associated comment.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		#endregion

		#region Label

		internal string GetLabel()
		{
			return this.label;
		}

		internal void SetLabel(string value)
		{
			this.label = value;
		}

		#endregion

		#region Public properties

		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		#endregion

		#region Internal methods

		internal override Element Clone(DocumentModel document)
		{
			// The null-conditional keeps a missing Revision null on the copy.
			return new CommentEnd(document, this.Comment.bbgr(document, true)) { Revision = this.Revision?.bebj() };
		}

		internal override void AcceptVisitor(ElementVisitor visitor)
		{
			visitor.__n73084409379973f052f6e863(this);
		}

		#endregion
	}
}
