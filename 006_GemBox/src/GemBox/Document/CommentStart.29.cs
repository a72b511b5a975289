using System;

namespace GemBox.Document
{
	/// <summary>
	/// Represents the starting range marker of a comment region in a document.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment to which this element belongs to.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b> <b>or</b> <paramref name="comment"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><paramref name="comment"/> was bound to <i>another</i> element.</exception>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.AssertNotNull(comment, nameof(comment));

			this.comment = comment;
			// Throws ArgumentException when the comment is already bound to another start marker,
			// so each comment has at most one start.
			comment.AssertBindable(this);
		}

		#endregion

		#region Properties

		#region Public

		/// <summary>
		/// Gets the comment to which this element belongs, starts ranging the content of.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		#endregion

		#region Private

		Comment comment;

		#endregion

		#region Overriden

		/// <summary>
		/// Gets the type of this <see cref="Element"/>.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		#endregion

		#endregion

		#region Methods

		#region Overriden

		internal override Element ShallowClone(DocumentModel document)
		{
			// Passing false binds the copied comment as a start marker in the target document; a
			// null revision stays null rather than being cloned.
			var commentMark = new CommentStart(document, this.Comment.BindWithDocumentAndSubCollection(document, false)) {
				Revision = this.Revision?.DeepClone()
			};

			return commentMark;
		}

		internal override void AcceptElement(ElementVisitor visitor)
		{
			// Shares the visit method with CommentEnd; visitors distinguish the two through
			// ElementType.
			visitor.VisitCommentMark(this);
		}

		#endregion

		#endregion
	}
}
