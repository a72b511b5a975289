using GemBox.Document.Tables;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment end element in a document.
	/// </summary>
	public sealed partial class CommentEnd : Inline
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The owner comment.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			// The field must be assigned first, because the Comment property below reads it and
			// would be null during linking otherwise.
			commentAssoc = comment;
			// Registers this marker as the end of its comment, so the comment can reach its end
			// marker.
			Comment.LinkCommentEnd(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the comment to which this element belongs.
		/// </summary>
		/// <value>The comment to which this element belongs.</value>
		public Comment Comment { get => commentAssoc; }

		internal string Uid
		{
			get => uid;
			set => uid = value;
		}

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <value>The type of the element.</value>
		public override ElementType ElementType { get => ElementType.CommentEnd; }

		#endregion

		#region Methods

		internal override Element Clone(DocumentModel document)
		{
			// The comment is cloned into the target document with the flag set to true, unlike the
			// start marker, and the new marker links itself to that copy.
			var commentEnd = new CommentEnd(document, Comment.Clone(document, true));
			// Only character formatting is carried over to the copy.
			commentEnd.CopyCharacterFormatting(GetCharacterFormatting());

			return commentEnd;
		}

		internal override void AcceptVisitor(IDocumentElementVisitor visitor)
		{
			visitor.VisitCommentEnd(this);
		}

		#endregion
	}
}
