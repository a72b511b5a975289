using System;

namespace GemBox.Document
{
	/// <summary>
	/// Represents the ending range marker of a comment region in a document.
	/// </summary>
	public sealed class CommentEnd : Inline
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment to which this element belongsto.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b> <b>or</b> <paramref name="comment"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><paramref name="comment"/> was bound to <i>another</i> element.</exception>
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
			this.AssertNotNull(comment, nameof(comment));

			// The field is assigned before AssertBindable so the comment sees a fully tied marker;
			// a rejected bind throws and the instance is discarded.
			this.comment = comment;
			comment.AssertBindable(this);
		}

		#endregion

		#region Properties

		#region Public

		/// <summary>
		/// Gets the comment to which this element belongs to.
		/// </summary>
		public Comment Comment
		{
			get { return this.comment; }
		}

		#endregion

		#region Private

		Comment comment;

		string tag;

		#endregion

		#region Overriden

		/// <summary>
		/// Gets the type of this <see cref="Element"/>.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.CommentEnd; }
		}

		#endregion

		#endregion

		#region Methods

		#region Internal

		/// <summary>
		/// Internal tag kept only on the end marker; it stays null until SetTag is called and is
		/// not carried over by ShallowClone.
		/// </summary>
		internal string GetTag()
		{
			return this.tag;
		}

		internal void SetTag(string newTag)
		{
			this.tag = newTag;
		}

		#endregion

		#region Overriden

		internal override Element ShallowClone(DocumentModel document)
		{
			// Passing true binds the copied comment as an end marker in the target document; the
			// revision is deep-cloned so both documents never share one revision object.
			var newCommentMark = new CommentEnd(document, this.Comment.BindWithDocumentAndSubCollection(document, true)) {
				Revision = this.Revision?.DeepClone()
			};
			return newCommentMark;
		}

		internal override void AcceptElement(ElementVisitor visitor)
		{
			// Start and end markers share one visitor method, so visitors must check the element
			// type to tell them apart.
			visitor.VisitCommentMark(this);
		}

		#endregion

		#endregion
	}
}
