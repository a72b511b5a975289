namespace GemBox.Document
{
	using System;
	using GemBox.Document.Tables;

	/// <summary>
	/// Represents comment end position contained in a comment range.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		#region Fields

		private readonly Comment comment;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="CommentEnd"/> class with the specified document and comment.
		/// </summary>
		/// <param name="document">The document where element will be created.</param>
		/// <param name="comment">The corresponding comment of a comment end position.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="document"/> parameter can not be null.
		/// <para>-or-</para>
		/// <para>The <paramref name="comment"/> parameter can not be null.</para></exception>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			// The field is assigned before the comment is told about this marker, so the comment
			// sees a fully linked end marker. A null comment fails here on the next line.
			this.comment = comment;
			// Links the comment back to this marker, so the comment and its end marker always
			// point at each other.
			this.Comment.SetCommentEnd(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the comment belonging to a comment range where an element is contained.
		/// </summary>
		public Comment Comment => comment;

		/// <summary>
		/// Stays null until set; the end marker is the only one of the pair that keeps this backup.
		/// </summary>
		string CommentIdBackup { get; set; } = null;

		#endregion

		#region Methods

		internal string GetCommentIdBackup() => this.CommentIdBackup;

		internal void SetCommentIdBackup(string commentIdBackup) => this.CommentIdBackup = commentIdBackup;

		#endregion

		#region Element

		/// <summary>
		/// Gets element type.
		/// </summary>
		/// <value><see cref="GemBox.Document.ElementType.CommentEnd"/></value>
		public override ElementType ElementType => ElementType.CommentEnd;

		internal override Element ParentTableCellsCopyImpl(DocumentModel sourceDocument)
		{
			// Passing true asks for the comment reference on the end-marker side; the constructor
			// then links the copied comment to this new marker.
			var copy = new CommentEnd(sourceDocument, this.Comment.ParentTableCellsCopyReferenceImpl(sourceDocument, true))
			{
				Revision = this.Revision?.Copy()
			};

			return copy;
		}

		/// <summary>
		/// Double dispatch, so the visitor runs its CommentEnd overload.
		/// </summary>
		internal override void Accept(IVisitor visitor) => visitor.Visit(this);

		#endregion
	}
}
