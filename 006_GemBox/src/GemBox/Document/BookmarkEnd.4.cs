using GemBox.Document.Tracking;
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a bookmark end.
	/// </summary>
	public sealed partial class BookmarkEnd : Inline
	{
		#region Fields

		private string Name_;
		private bool Flag_;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarkEnd"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="name">The bookmark name.</param>
		/// <exception cref="ArgumentNullException"><i>document</i> is <b>null</b> | <i>name</i> is <b>null</b>.</exception>
		public BookmarkEnd(DocumentModel document, string name)
			: base(document)
		{
			// Only null is rejected; an empty name is stored as given.
			this.Name_ = name ?? throw new ArgumentNullException("name");
		}

		/// <summary>
		/// Copies the name and the internal flag; the revision is set separately by CloneFor.
		/// </summary>
		private BookmarkEnd(DocumentModel document, BookmarkEnd bookmarkEnd)
			: this(document, bookmarkEnd.Name)
		{
			this.Flag_ = bookmarkEnd.Flag_;
		}

		/// <summary>
		/// The flag is internal state only, set through SetFlag and carried into clones.
		/// </summary>
		internal bool GetFlag()
		{
			return this.Flag_;
		}

		internal void SetFlag(bool value)
		{
			this.Flag_ = value;
		}
		#endregion

		#region Properties

		#region Element

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.BookmarkEnd; }
		}
		#endregion

		/// <summary>
		/// Gets the bookmark name.
		/// </summary>
		/// <value>The bookmark name.</value>
		public string Name
		{
			get { return this.Name_; }
		}
		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Clones this bookmark end.
		/// </summary>
		/// <returns>The cloned bookmark end.</returns>
		public BookmarkEnd Clone()
		{
			return (BookmarkEnd)Clone(false);
		}
		#endregion

		#region Protected

		#region Clone

		/// <inheritdoc/>
		internal override Element CloneFor(DocumentModel document)
		{
			// The revision is cloned rather than shared, so editing it on the copy leaves the
			// original alone; null stays null.
			return new BookmarkEnd(document, this)
			{
				Revision = this.Revision?.Clone()
			};
		}
		#endregion

		#region Properties

		#region Element

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			// Invariant culture keeps the debugger text the same whatever the thread culture is.
			get { return string.Format(CultureInfo.InvariantCulture, "{0} Name: {1}", base.DebuggerDisplay, Name); }
		}
		#endregion
		#endregion

		#region Accept

		/// <inheritdoc/>
		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}
		#endregion
		#endregion
		#endregion
	}
}
