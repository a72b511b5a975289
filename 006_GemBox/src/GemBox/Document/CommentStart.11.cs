using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment start that marks the beginning of <see cref="Comment"/> content range.
	/// </summary>
	public sealed class CommentStart : Inline
	{
		private readonly Comment comment;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel">document</see> to which this element belongs to.</param>
		/// <param name="comment">The <see cref="Comment"/> to which this content range start belongs to.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// The field must be set first, because registration reads it through the Comment
			// property.
			this.Comment.RegisterChildElement(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="Comment"/> to which this inline element belongs to.
		/// </summary>
		public Comment Comment => this.comment;

		#endregion

		#region Overrides

		/// <inheritdoc/>
		public override ElementType ElementType => ElementType.CommentStart;

		#endregion

		#region Methods

		/// <inheritdoc/>
		internal override Element Clone(DocumentModel targetDocument)
		{
			// Passes false where CommentEnd passes true, so the start and end markers of one note
			// ask Comment.Clone for different handling.
			var comment = this.Comment.Clone(targetDocument, false);
			var contentRangeElement = new CommentStart(targetDocument, comment);
			// A marker with no element format keeps none in the copy.
			contentRangeElement.SetParagraphItemElementFormat(this.GetParagraphItemElementFormat()?.Clone());

			return contentRangeElement;
		}

		/// <inheritdoc/>
		internal override void Accept(ElementVisitor visitor) => visitor.HandleElement(this);

		#endregion
	}
}
