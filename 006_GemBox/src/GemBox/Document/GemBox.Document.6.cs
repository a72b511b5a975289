/*
 * Inline markers open and close a commented range. Each constructor passes the new marker to its
 * Comment's InternalStart. Clone builds a marker in the target document around
 * Comment.InternalClone, with true for an end marker and false for a start marker, and copies any
 * Revision.
 */
namespace GemBox.Document
{
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		/// <summary>
		/// Annotation id, read and written only through GetAnnotation and SetAnnotation; null until
		/// set, and a clone starts without it.
		/// </summary>
		private string id;

		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.InternalStart(this);
		}

		public Comment Comment
		{
			get { return this.comment; }
		}

		internal string GetAnnotation()
		{
			return this.id;
		}

		internal void SetAnnotation(string id)
		{
			this.id = id;
		}

		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		internal override Element Clone(DocumentModel targetDocument)
		{
			return new CommentEnd(targetDocument, this.Comment.InternalClone(targetDocument, true)) { Revision = this.Revision?.InternalClone() };
		}

		internal override void Accept(ElementWalker visitor)
		{
			// Double dispatch lets the walker pick its CommentEnd overload.
			visitor.Visit(this);
		}
	}

	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		public CommentStart(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			this.Comment.InternalStart(this);
		}

		public Comment Comment
		{
			get { return this.comment; }
		}

		public override ElementType ElementType
		{
			get { return ElementType.CommentStart; }
		}

		internal override Element Clone(DocumentModel targetDocument)
		{
			return new CommentStart(targetDocument, this.Comment.InternalClone(targetDocument, false)) { Revision = this.Revision?.InternalClone() };
		}

		internal override void Accept(ElementWalker visitor)
		{
			visitor.Visit(this);
		}
	}
}
