namespace GemBox.Document
{
	using System;
	using GemBox.Document.Tables;

	/// <summary>
	/// Represents comment start position contained in a comment range.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		#region Fields

		private readonly Comment comment;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="CommentStart"/> class with
		/// the specified document and comment.
		/// </summary>
		/// <param name="document">The document where element will be created.</param>
		/// <param name="comment">The corresponding comment of a comment start position.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="document"/> parameter can not be null.
		/// <para>-or-</para>
		/// <para>The <paramref name="comment"/> parameter can not be null.</para></exception>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			// Set before the comment is linked, so the comment sees a fully built start marker; a
			// null comment fails on the next line.
			this.comment = comment;
			// Links the comment back to this marker, so the pair always refers to each other.
			this.Comment.SetCommentStart(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the comment belonging to a comment range where an element is contained.
		/// </summary>
		public Comment Comment => comment;

		#endregion

		#region Element

		/// <summary>
		/// Gets element type.
		/// </summary>
		/// <value><see cref="GemBox.Document.ElementType.CommentStart"/></value>
		public override ElementType ElementType => ElementType.CommentStart;

		internal override Element ParentTableCellsCopyImpl(DocumentModel sourceDocument)
		{
			// Passing false requests the start-marker side of the comment reference. The revision
			// is copied rather than shared.
			var copy = new CommentStart(sourceDocument, this.Comment.ParentTableCellsCopyReferenceImpl(sourceDocument, false))
			{
				Revision = this.Revision?.Copy()
			};

			return copy;
		}

		/// <summary>
		/// Double dispatch to the visitor's CommentStart overload.
		/// </summary>
		internal override void Accept(IVisitor visitor) => visitor.Visit(this);

		#endregion
	}
}
