using System.Collections.Generic;
using ElementList = System.Collections.Generic.List<GemBox.Document.Element>;

namespace GemBox.Document {
	/// <summary>
	/// Represents the beginning of the comment range within a document.
	/// </summary>
	/// <remarks>
	/// CommentStart class inherits <see cref="Inline" /> class.
	/// </remarks>
	public sealed class CommentStart : Inline {

		/// <summary>
		/// Fixed at construction, so a marker never switches to another comment.
		/// </summary>
		private readonly Comment commentRef;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentStart" /> class that exists in a specified <see cref="DocumentModel" /> and which marks the beginning of the specified <see cref="Comment" /> instance.
		/// </summary>
		/// <param name="document">The document in which the comment start exists.</param>
		/// <param name="comment">The comment for which this comment start marks the beginning of.</param>
		public CommentStart(DocumentModel document, Comment comment) : base(document) {

			this.commentRef = comment;
			// Registers this start marker with its comment, which is why the field is assigned
			// first.
			this.Comment.SetElementReference(this);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the comment for which this comment start marks the beginning of.
		/// </summary>
		public Comment Comment {
			get { return commentRef; }
		}

		/// <summary>
		/// Gets the type of the <see cref="CommentStart" /> element.
		/// </summary>
		public override ElementType ElementType {
			get { return ElementType.CommentStart; }
		}

		#endregion

		/// <summary>
		/// Copies the revision as well, so the copy is not tied to the source's revision object.
		/// </summary>
		internal override Element Clone(DocumentModel destinationDocument) {

			// Passes update: false, unlike the end marker's clone, which passes true.
			return new CommentStart(destinationDocument, this.Comment.SetElementReference(destinationDocument, update: false)) { Revision = Revision?.Clone() };
		}

		internal override void Accept(ElementVisitor visitor) {
			visitor.Visit(this);
		}
	}
}
