using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a comment end that marks the end of <see cref="Comment"/> content range.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		private readonly Comment comment;
		/// <summary>
		/// Holds the note's text for this end marker; it stays null until SetText is called, and
		/// Clone does not carry it over.
		/// </summary>
		private string text;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel">document</see> to which this element belongs to.</param>
		/// <param name="comment">The <see cref="Comment"/> to which this content range end belongs to.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.comment = comment;
			// Registering here, after the field is set, ties this marker to its note, so every
			// marker built through this constructor is known to the Comment.
			this.Comment.RegisterChildElement(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="Comment"/> to which this inline element belongs to.
		/// </summary>
		public Comment Comment => this.comment;

		internal string GetText() => this.text;

		internal void SetText(string value) => this.text = value;

		#endregion

		#region Overrides

		/// <inheritdoc/>
		public override ElementType ElementType => ElementType.CommentEnd;

		#endregion

		#region Methods

		/// <inheritdoc/>
		internal override Element Clone(DocumentModel targetDocument)
		{
			// The end marker passes true and the start marker passes false, so the two markers of
			// one note ask Comment.Clone for different handling; keep the flags paired.
			var comment = this.Comment.Clone(targetDocument, true);
			var contentRangeElement = new CommentEnd(targetDocument, comment);
			contentRangeElement.SetParagraphItemElementFormat(this.GetParagraphItemElementFormat()?.Clone());

			return contentRangeElement;
		}

		/// <inheritdoc/>
		internal override void Accept(ElementVisitor visitor) => visitor.HandleElement(this);

		#endregion
	}
}
