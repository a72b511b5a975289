#region Using Directives

using System;
using System.Diagnostics;
using System.Globalization;
using GemBox.Document.Tracking;

#endregion

namespace GemBox.Document
{
	/// <summary>
	/// Represents a bookmark start element.
	/// The bookmark start sets the start of a bookmark in a document.
	/// </summary>
	/// <seealso href="http://www.ecma-international.org/publications/standards/Ecma-376.htm">Standard ECMA-376, Office Open XML File Formats (Part 1)</seealso>
	public sealed partial class BookmarkStart : Inline
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarkStart"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that should own the <see cref="BookmarkStart"/>.</param>
		/// <param name="name">The name of the bookmark that the bookmark start references.</param>
		/// <exception cref="ArgumentNullException">The argument <paramref name="name"/> is null.</exception>
		public BookmarkStart(DocumentModel document, string name)
			: base(document)
		{
			// A null name throws; an empty name is accepted.
			this.name = name ?? throw new ArgumentNullException(nameof(name));
		}

		/// <summary>
		/// Only the name is carried over here; the revision is set in CloneCore.
		/// </summary>
		private BookmarkStart(DocumentModel document, BookmarkStart source) : this(document, source.Name) { }

		#region Properties

		#region ElementType

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <value>
		/// The type of the element.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.BookmarkStart; }
		}

		#endregion

		#region Name

		/// <summary>
		/// Gets the name of the bookmark that the bookmark start references.
		/// </summary>
		/// <value>
		/// The name of the bookmark that the bookmark start references.
		/// </value>
		public string Name
		{
			get { return this.name; }
		}

		#endregion

		#region DebuggerDisplay

		/// <summary>
		/// Gets the debugger display.
		/// </summary>
		/// <value>
		/// The debugger display.
		/// </value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string? DebuggerDisplay
		{
			// Invariant culture keeps the debugger text the same on every machine.
			get { return string.Format(CultureInfo.InvariantCulture, "{0} Name = {1}", base.DebuggerDisplay, this.Name); }
		}

		#endregion

		#endregion

		#region Instance Members

		#region Methods

		/// <summary>
		/// The revision is passed through CreateCopy rather than assigned as is; a missing revision
		/// stays null.
		/// </summary>
		internal override Element CloneCore(DocumentModel document) => new BookmarkStart(document, this)
		{
			Revision = this.Revision?.CreateCopy()
		};

		#region Clone

		/// <summary>
		/// Creates a deep copy of the current <see cref="BookmarkStart"/>.
		/// </summary>
		/// <returns>A deep copy of the current <see cref="BookmarkStart"/>.</returns>
		public new BookmarkStart Clone() => (BookmarkStart)Clone(false);

		#endregion

		#endregion

		#region Event Handling Methods

		internal override void HandleEvent(ElementHandler handler) => handler.VisitBookmarkStart(this);

		#endregion

		#endregion
	}
}
