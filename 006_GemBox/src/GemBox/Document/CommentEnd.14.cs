/*
 * Marks where a comment's range ends. The constructor registers the marker with its comment, and
 * Clone builds a new marker around a comment copied into the destination document, passing true
 * where CommentStart passes false.
 */
namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment range end element.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// Every constructed end marker, clones included, is registered here, and a null
			// comment throws at this call.
			this.Comment.AddCommentEnd(this);
		}

		/// <summary>
		/// Gets the comment this element is associated with.
		/// </summary>
		public Comment Comment
		{
			get { return comment; }
		}

		internal string GetId()
		{
			return this.id;
		}

		internal void SetId(string id)
		{
			this.id = id;
		}

		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		internal override Element Clone(DocumentModel destinationDocument)
		{
			return new CommentEnd(destinationDocument, this.Comment.CloneComment(destinationDocument, true))
			{
				Revision = this.Revision?.Clone()
			};
		}

		internal override void AcceptVisitor(DocumentVisitor visitor)
		{
			visitor.VisitCommentEndElement(this);
		}

		private readonly Comment comment;
		
		/// <summary>
		/// This field is set only through SetId and is not carried over by Clone.
		/// </summary>
		private string id;
	}
}
