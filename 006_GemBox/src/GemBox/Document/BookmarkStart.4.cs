using GemBox.Document.Tracking;
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a bookmark start.
	/// </summary>
	public sealed class BookmarkStart : Inline
	{
		#region Fields

		private string Name_;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarkStart"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="name">The bookmark name.</param>
		/// <exception cref="ArgumentNullException"><i>document</i> is <b>null</b> | <i>name</i> is <b>null</b>.</exception>
		public BookmarkStart(DocumentModel document, string name)
			: base(document)
		{
			// Only null is rejected; an empty name is stored as given.
			this.Name_ = name ?? throw new ArgumentNullException("name");
		}

		/// <summary>
		/// Only the name is copied here; CloneFor sets the revision afterwards.
		/// </summary>
		private BookmarkStart(DocumentModel document, BookmarkStart bookmarkStart)
			: this(document, bookmarkStart.Name)
		{
		}
		#endregion

		#region Properties

		#region Element

		/// <inheritdoc/>
		[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.BookmarkStart; }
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
		/// Clones this bookmark start.
		/// </summary>
		/// <returns>The cloned bookmark start.</returns>
		public BookmarkStart Clone()
		{
			return (BookmarkStart)Clone(false);
		}
		#endregion

		#region Protected

		#region Clone

		/// <inheritdoc/>
		internal override Element CloneFor(DocumentModel document)
		{
			// The revision is cloned rather than shared, so the copy and original track changes
			// independently; null stays null.
			return new BookmarkStart(document, this)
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
