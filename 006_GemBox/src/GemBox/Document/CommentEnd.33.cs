using System;
using GemBox.Document.Tracking;

namespace GemBox.Document
{
	//==========================================================
	/// <summary>
	/// Represents a comment end element.
	/// </summary>
	/// <seealso cref="CommentStart"/>
	/// <seealso cref="Comment"/>
	/// <seealso href="https://support.office.com/en-us/article/Add-or-delete-comments-in-a-document-24647F64-3AFF-4307-A4A0-327E3ABDE23A">Support: Add or delete comments in a document</seealso>
	//==========================================================
	public sealed class CommentEnd : Inline
	{
		/// <summary>
		/// Fixed at construction, so a marker never moves to a different comment. Copying into
		/// another document always produces a new marker.
		/// </summary>
		private readonly Comment comment;
		/// <summary>
		/// Remains null until the label setter is called; nothing in this class assigns it
		/// otherwise.
		/// </summary>
		private string label;

		#region Constructors

		//----------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="CommentEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="comment">The comment.</param>
		//----------------------------------------------------------
		public CommentEnd(DocumentModel document, Comment comment) : base(document)
		{
            // The field must be assigned before registration, because AddElement is reached
            // through the Comment property, which reads this field.
            this.comment = comment;

            // The marker registers itself with its comment as soon as it is built, so every
            // construction adds one more element to that comment, including each clone.
            this.Comment.AddElement(this);
        }

        #endregion

        #region Public Properties

        //----------------------------------------------------------
        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>The comment.</value>
        /// <seealso cref="Comment"/>
        //----------------------------------------------------------
        public Comment Comment => this.comment;

		#endregion

		#region Label and Element Type

		//----------------------------------------------------------
		/// <summary>
		/// Gets the label.
		/// </summary>
		/// <returns>The label.</returns>
		//----------------------------------------------------------
		internal string Label()
		{
			return this.label;
		}

		//----------------------------------------------------------
		/// <summary>
		/// Sets the label.
		/// </summary>
		/// <param name="value">The label.</param>
		//----------------------------------------------------------
		internal void Label(string value)
		{
			this.label = value;
		}

        //----------------------------------------------------------
        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>
        /// The type of the element.
        /// </value>
        /// <seealso cref="ElementType"/>
        //----------------------------------------------------------
        public override ElementType ElementType => ElementType.CommentEnd;

        #endregion

        #region Internal Methods

        //----------------------------------------------------------
        /// <summary>
        /// Clones this <see cref="CommentEnd"/> instance.
        /// </summary>
        /// <param name="document">The cloned document.</param>
        /// <returns>A new instance that is the cloned <see cref="CommentEnd"/>.</returns>
        //----------------------------------------------------------
        internal override Element Clone(DocumentModel document)
		{
			// Clones the comment with the flag set to true, whereas CommentStart passes false. The
			// two markers must keep these different values, so don't unify them when editing
			// either Clone method.
			var clonedElement = new CommentEnd(document, this.Comment.Clone(document, true));
			// The revision is copied, or left null when the source has none, so change tracking
			// survives the copy. It is set after construction, so the clone is already registered
			// with its comment before the revision is attached.
			clonedElement.Revision = this.Revision?.Clone();
			return clonedElement;
		}

		//----------------------------------------------------------
		/// <summary>
		/// Accepts a specified visitor.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		//----------------------------------------------------------
		internal override void Accept(ElementVisitor visitor)
        {
            // Double dispatch lets the visitor handle end markers separately from start markers.
            visitor.VisitCommentEnd(this);
        }

        #endregion
    }
}
