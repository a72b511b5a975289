namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment range end.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private Comment comment;
		private string label;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> where the new <see cref="CommentEnd"/> belongs to.</param>
		/// <param name="comment">The target comment.</param>
		public CommentEnd(DocumentModel document, Comment comment)
			: base(document)
		{
			this.comment = comment;
			// Registers this marker with its comment, so the field must be assigned first; a null
			// comment fails here on dereference.
			this.Comment.SetEnd(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the target comment which end is this.
		/// </summary>
		public Comment Comment => this.comment;

		#endregion

		#region Overrides
		internal string GetLabel()
		{
			return this.label;
		}
		internal void SetLabel(string value)
		{
			this.label = value;
		}
		/// <summary>
		/// Gets an element type.
		/// </summary>
		public override ElementType ElementType => ElementType.CommentEnd;

		internal override Element Clone(DocumentModel targetDocument)
		{
			// Passes true so the comment clone is resolved as the end side; the constructor then
			// registers the clone's end with this copy.
			var result = new CommentEnd(targetDocument,
				this.Comment.GetClone(targetDocument, true))
			{
				Revision = this.Revision?.Clone()
			};

			return result;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion
	}
}
