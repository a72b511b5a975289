namespace GemBox.Document
{        /// <summary>
    /// Represents the end of a commented range.
    /// </summary>
    public sealed class CommentEnd : Inline
    {
        private readonly Comment comment;
        /// <summary>
        /// Not set by the constructor or carried over by CloneInternal, so it is null until
        /// SetIdentifier is called and a clone starts without one.
        /// </summary>
        private string identifier;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentEnd"/> class.
        /// </summary>
        /// <param name="document">The document instance to be used during the comment end initialization.</param>
        /// <param name="comment">The comment instance to be used during the comment end initialization.</param>
        /// <included>True, 4.1.500</included>
        public CommentEnd(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // Registering with the comment happens in the constructor, so every CommentEnd is
            // attached to its comment as soon as it exists and before any identifier is assigned.
            this.Comment.AttachRangeElement(this);
        }
        
        /// <summary>
        /// Gets the comment element.
        /// </summary>
        /// <included>True, 4.1.500</included>
        public Comment Comment
        {
            get {return this.comment;}
        }
        
        internal string GetIdentifier()
        {
            return this.identifier;
        }
        
        internal void SetIdentifier(string value)
        {
            this.identifier = value;
        }
        
        /// <summary>
        /// Gets the type-based element identifier.
        /// </summary>
        /// <included>True, 4.1.500</included>
        public override ElementType ElementType
        {
            get {return ElementType.CommentEnd;}
        }

        internal override Element CloneInternal(DocumentModel document)
        {
            // Cloning copies the comment into the target document and copies the revision only
            // when one is set; a null Revision stays null instead of throwing.
            return new CommentEnd(document, this.Comment.GetClone(document, true)) {Revision = Revision?.Clone()};
        }
        
        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}

namespace GemBox.Document
{        /// <summary>
    /// Represents the start of a commented range.
    /// </summary>
    public sealed class CommentStart : Inline
    {
        private readonly Comment comment;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentStart"/> class.
        /// </summary>
        /// <param name="document">The document instance to be used during the comment start initialization.</param>
        /// <param name="comment">The comment instance to be used during the comment start initialization.</param>
        /// <included>True, 4.1.500</included>
        public CommentStart(DocumentModel document, Comment comment) : base(document)
        {
            this.comment = comment;
            // As with CommentEnd, the marker attaches itself to its comment during construction.
            this.Comment.AttachRangeElement(this);
        }
        
        /// <summary>
        /// Gets the comment element.
        /// </summary>
        /// <included>True, 4.1.500</included>
        public Comment Comment
        {
            get {return this.comment;}
        }
        
        /// <summary>
        /// Gets the type-based element identifier.
        /// </summary>
        /// <included>True, 4.1.500</included>
        public override ElementType ElementType
        {
            get {return ElementType.CommentStart;}
        }

        internal override Element CloneInternal(DocumentModel document)
        {
            // The start clone passes false to GetClone while the end clone passes true; the shown
            // code does not reveal what the flag selects, so keep each marker's value as it is
            // when editing either clone.
            return new CommentStart(document, this.Comment.GetClone(document, false)) {Revision = Revision?.Clone()};
        }
        
        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
