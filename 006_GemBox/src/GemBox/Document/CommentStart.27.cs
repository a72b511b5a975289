/*
 * Marks where a comment's range starts, mirroring the end marker but without a label. The
 * constructor registers the element with its comment through bbgr, and cloning passes false where
 * the end marker passes true.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment start element in a document.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private Comment comment;

		#region Constructors

		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Relies on the field set above, since Comment returns it.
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

		#region Public properties

		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		#endregion

		#region Internal methods

		internal override Element Clone(DocumentModel document)
		{
			// A null Revision stays null on the clone.
			return new CommentStart(document, this.Comment.bbgr(document, false)) { Revision = this.Revision?.bebj() };
		}

		internal override void AcceptVisitor(ElementVisitor visitor)
		{
			visitor.__n73084409379973f052f6e863(this);
		}

		#endregion
	}
}
