using GemBox.Document.Bcl;
using GemBox.Document.Internal;

namespace GemBox.Document
{
    #region Comment Start

    /// <summary>
    /// Represents a comment start mark.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        #region Fields

        private readonly Comment comment;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentStart(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;

            // Registers this mark as the comment's start; the field must be assigned first because
            // the Comment property reads it.
            this.Comment.SetCommentStart(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comment of the comment start.
        /// </summary>
        public Comment Comment
        {
            get { return this.comment; }
        }

        /// <summary>
        /// Returns the <see cref="ElementType"/> of the comment start.
        /// </summary>
        /// <returns><see cref="ElementType"/></returns>
        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }
        #endregion

        #region Internal Methods

        internal override Element Clone(DocumentModel targetDocument)
        {
            // The start mark passes false to CloneFloatingContent, while the end mark passes true.
            CommentStart result = new CommentStart(targetDocument, Comment.CloneFloatingContent(targetDocument, false));
            // The character format is copied, not shared; a null format stays null.
            result.SetCharacterFormat(this.GetCharacterFormatInternal()?.Clone());

            return result;
        }

        internal override void AcceptCore(IElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
    }

    #endregion
}
