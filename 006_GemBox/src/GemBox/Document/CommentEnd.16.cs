using System.Collections.Generic;
using ElementList = System.Collections.Generic.List<GemBox.Document.Element>;

namespace GemBox.Document {
	/// <summary>
	/// Represents the end of the comment range within a document.
	/// </summary>
	/// <remarks>
	/// CommentEnd class inherits <see cref="Inline" /> class.
	/// </remarks>
	public sealed class CommentEnd : Inline {

		/// <summary>
		/// Fixed at construction, so a marker never switches to another comment; cloning builds a
		/// new marker instead.
		/// </summary>
		private readonly Comment commentRef;
		private string uniqueId;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd" /> class that exists in a specified <see cref="DocumentModel" /> and which marks the end of the specified <see cref="Comment" /> instance.
		/// </summary>
		/// <param name="document">The document in which the comment end exists.</param>
		/// <param name="comment">The comment for which this comment end marks the end of.</param>
		public CommentEnd(DocumentModel document, Comment comment) : base(document) {

			this.commentRef = comment;
			// Registers this end marker with its comment, which is why the field is assigned
			// first.
			this.Comment.SetElementReference(this);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the comment for which this comment end marks the end of.
		/// </summary>
		public Comment Comment {
			get { return commentRef; }
		}

		/// <summary>
		/// Returns null until SetLabel has been called.
		/// </summary>
		internal string GetLabel() {
			return uniqueId;
		}

		internal void SetLabel(string id) {
			uniqueId = id;
		}

		/// <summary>
		/// Gets the type of the <see cref="CommentEnd" /> element.
		/// </summary>
		public override ElementType ElementType {
			get { return ElementType.CommentEnd; }
		}

		#endregion

		internal override Element Clone(DocumentModel destinationDocument) {

			// Passes update: true, unlike the start marker's clone, so the end marker finishes the
			// comment's reference to the destination document.
			return new CommentEnd(destinationDocument, this.Comment.SetElementReference(destinationDocument, update: true)) { Revision = Revision?.Clone() };
		}

		internal override void Accept(ElementVisitor visitor) {
			visitor.Visit(this);
		}
	}
}
