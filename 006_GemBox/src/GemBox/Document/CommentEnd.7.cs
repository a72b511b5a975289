using GemBox.Document.Bcl;
using GemBox.Document.Internal;
using System;

namespace GemBox.Document
{
    #region Comment End

    /// <summary>
    /// Represents a comment end mark.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        #region Fields

        private readonly Comment comment;
        /// <summary>
        /// The label is held only in this field; the constructor never sets it, so it is null until
        /// SetLabel is called.
        /// </summary>
        private string label;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="comment">The comment.</param>
        public CommentEnd(DocumentModel document, Comment comment)
            : base(document)
        {
            this.comment = comment;

            // Registers this mark as the comment's end; the field must be assigned first because
            // the Comment property reads it.
            this.Comment.SetCommentEnd(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comment of the comment end.
        /// </summary>
        public Comment Comment
        {
            get { return this.comment; }
        }

        #endregion

        #region Label

        internal string GetLabel()
        {
            return this.label;
        }

        #endregion

        #region Label and Element Type

        internal void SetLabel(string value)
        {
            this.label = value;
        }

        /// <summary>
        /// Returns the <see cref="ElementType"/> of the comment end.
        /// </summary>
        /// <returns><see cref="ElementType"/></returns>
        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }
        #endregion

        #region Internal Methods

        internal override Element Clone(DocumentModel targetDocument)
        {
            // Passing true to CloneFloatingContent yields the comment copy that the new end mark
            // registers with through its constructor.
            CommentEnd result = new CommentEnd(targetDocument, Comment.CloneFloatingContent(targetDocument, true));
            // The character format is copied, not shared, so later edits in the target document
            // leave this mark's formatting unchanged; a null format stays null.
            result.SetCharacterFormat(this.GetCharacterFormatInternal()?.Clone());

            return result;
        }

        internal override void AcceptCore(IElementVisitor visitor)
        {
            // Dispatches to the visitor overload for CommentEnd so document walkers can tell the
            // end mark from the start mark.
            visitor.Visit(this);
        }

        #endregion
    }

    #endregion
}
