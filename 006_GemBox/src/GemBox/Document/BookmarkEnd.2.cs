using DM = GemBox.Document.DocumentModel;
using CI = System.Globalization.CultureInfo;
using System;
using System.Diagnostics;

namespace GemBox.Document
{
    /// <summary>
    /// Represents a bookmark end that indicates this position as the bookmark's end position.
    /// </summary>
    public sealed partial class BookmarkEnd : Inline
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkEnd"/> class.
        /// </summary>
        /// <param name="document">The document the bookmark end belongs to.</param>
        /// <param name="name">The name of the matching bookmark start.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        public BookmarkEnd(DM document, String name) : base(document)
            => baxp = name ?? throw new ArgumentNullException(ResourceStrings.hug(-1415255130));

        /// <summary>
        /// Copy constructor that keeps the name and the marked flag, so a copied end stays paired
        /// with a start of the same name.
        /// </summary>
        BookmarkEnd(DM document, BookmarkEnd source) : this(document, source.Name)
            => SetMarked(source.GetMarked());

        #endregion

        /// <summary>
        /// The marked flag is internal only. It is carried over when the element is copied.
        /// </summary>
        internal bool GetMarked() => baxq;

        internal void SetMarked(bool value) => baxq = value;

        /// <summary>
        /// Gets the type of this element.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override ElementType ElementType => GemBox.Document.ElementType.BookmarkEnd;

        /// <summary>
        /// Gets the name of the matching bookmark start.
        /// </summary>
        public String Name => baxp;

        /// <summary>
        /// Invariant culture keeps the debugger text the same on every locale.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override String DebuggerDisplay => String.Format(CI.InvariantCulture, ResourceStrings.hug(-1415082824), base.DebuggerDisplay, Name);

        /// <summary>
        /// A present revision is duplicated through bdzn. A null revision stays null.
        /// </summary>
        internal override Element CreateCopy(DM document)
            => new BookmarkEnd(document, this) { Revision = this.Revision?.bdzn() };

        public BookmarkEnd Clone() => (BookmarkEnd)this.Clone(false);

        internal override void Accept(ElementVisitor visitor) => visitor.__ncc1b6367a31d5f0b95cba339(this);
    }
}
