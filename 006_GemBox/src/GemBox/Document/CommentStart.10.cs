using GemBox.Document.Tables;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment start element in a document.
	/// </summary>
	public sealed partial class CommentStart : Inline
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The owner comment.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			// Assigned before linking, since the Comment property reads this field during the call
			// below.
			commentAssoc = comment;
			// Registers this marker as the start of its comment.
			Comment.LinkCommentStart(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the comment to which this element belongs.
		/// </summary>
		/// <value>The comment to which this element belongs.</value>
		public Comment Comment { get => commentAssoc; }

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <value>The type of the element.</value>
		public override ElementType ElementType { get => ElementType.CommentStart; }

		#endregion

		#region Methods

		internal override Element Clone(DocumentModel document)
		{
			// Passes false to the comment clone, where the end marker passes true, so the two
			// markers clone their comment differently.
			var commentStart = new CommentStart(document, Comment.Clone(document, false));
			// Copies the text formatting onto the new marker.
			commentStart.CopyCharacterFormatting(GetCharacterFormatting());

			return commentStart;
		}

		internal override void AcceptVisitor(IDocumentElementVisitor visitor)
		{
			visitor.VisitCommentStart(this);
		}

		#endregion
	}
}
