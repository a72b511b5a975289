using DM = GemBox.Document.DocumentModel;
using CI = System.Globalization.CultureInfo;
using System;
using System.Diagnostics;

namespace GemBox.Document
{
    /// <summary>
    /// Represents a bookmark start that indicates this position as the bookmark's start position.
    /// </summary>
    public sealed partial class BookmarkStart : Inline
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkStart"/> class.
        /// </summary>
        /// <param name="document">The document the bookmark start belongs to.</param>
        /// <param name="name">The name of the bookmark.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        public BookmarkStart(DM document, String name) : base(document)
            => baxs = name ?? throw new ArgumentNullException(ResourceStrings.hug(-1415255151));

        /// <summary>
        /// Copy constructor that carries only the name. Unlike BookmarkEnd, there is no marked flag
        /// to copy.
        /// </summary>
        BookmarkStart(DM document, BookmarkStart source) : this(document, source.Name)
        {
        }

        #endregion

        /// <summary>
        /// Gets the type of this element.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override ElementType ElementType => GemBox.Document.ElementType.BookmarkStart;

        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public String Name => baxs;

        /// <summary>
        /// Invariant culture keeps the debugger text the same on every locale.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override String DebuggerDisplay => String.Format(CI.InvariantCulture, ResourceStrings.hug(-1415082824), base.DebuggerDisplay, Name);

        /// <summary>
        /// A present revision is duplicated through bdzn. A null revision stays null.
        /// </summary>
        internal override Element CreateCopy(DM document)
            => new BookmarkStart(document, this) { Revision = this.Revision?.bdzn() };

        public BookmarkStart Clone() => (BookmarkStart)this.Clone(false);

        internal override void Accept(ElementVisitor visitor) => visitor.__ncc1b6367a31d5f0b95cba339(this);
    }
}
