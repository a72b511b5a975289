using GemBox.Document.Tracking;

namespace GemBox.Document
{
	//==========================================================
	/// <summary>
	/// Represents a comment start element.
	/// </summary>
	/// <seealso cref="CommentEnd"/>
	/// <seealso cref="Comment"/>
	/// <seealso href="https://support.office.com/en-us/article/Add-or-delete-comments-in-a-document-24647F64-3AFF-4307-A4A0-327E3ABDE23A">Support: Add or delete comments in a document</seealso>
	//==========================================================
	public sealed class CommentStart : Inline
    {
        /// <summary>
        /// Read-only, so the marker stays bound to one comment for its whole lifetime.
        /// </summary>
        private readonly Comment comment;

        #region Constructors

        //----------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        //----------------------------------------------------------
        public CommentStart(DocumentModel document, Comment comment) : base(document)
		{
            // Assigned before AddElement because the Comment property used on the next line reads
            // this field.
            this.comment = comment;

            // Registration happens inside the constructor, so each new start marker, including a
            // clone, is added to its comment's elements.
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

        //----------------------------------------------------------
        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>
        /// The type of the element.
        /// </value>
        /// <seealso cref="ElementType"/>
        //----------------------------------------------------------
        public override ElementType ElementType => ElementType.CommentStart;

        #endregion

        #region Internal Methods

        //----------------------------------------------------------
        /// <summary>
        /// Clones this <see cref="CommentStart"/> instance.
        /// </summary>
        /// <param name="document">The cloned document.</param>
        /// <returns>A new instance that is the cloned <see cref="CommentStart"/>.</returns>
        //----------------------------------------------------------
        internal override Element Clone(DocumentModel document)
		{
            // The false flag is deliberate and differs from the true passed by CommentEnd. Keep
            // the two Clone methods distinct in this respect.
            var clonedElement = new CommentStart(document, this.Comment.Clone(document, false));
            // The revision is copied, or left null when the source has none. It is assigned after
            // the constructor has already registered the clone with the cloned comment.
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
            visitor.VisitCommentStart(this);
        }

        #endregion
    }
}
