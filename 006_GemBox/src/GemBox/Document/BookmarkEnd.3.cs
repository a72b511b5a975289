#region Using Directives

using System;
using System.Diagnostics;
using System.Globalization;
using GemBox.Document.Tracking;

#endregion

namespace GemBox.Document
{
	/// <summary>
	/// Represents a bookmark end element.
	/// The bookmark end sets the end of a bookmark in a document.
	/// </summary>
	/// <seealso href="http://www.ecma-international.org/publications/standards/Ecma-376.htm">Standard ECMA-376, Office Open XML File Formats (Part 1)</seealso>
	public sealed partial class BookmarkEnd : Inline
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarkEnd"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that should own the <see cref="BookmarkEnd"/>.</param>
		/// <param name="name">The name of the bookmark that the bookmark end references.</param>
		/// <exception cref="ArgumentNullException">The argument <paramref name="name"/> is null.</exception>
		public BookmarkEnd(DocumentModel document, string name)
			: base(document)
		{
			// A null name throws; no other check is made, so an empty name is accepted.
			this.name = name ?? throw new ArgumentNullException(nameof(name));
		}

		/// <summary>
		/// Chains to the public constructor so the name is checked again, then copies the removed
		/// flag, which otherwise starts as false.
		/// </summary>
		private BookmarkEnd(DocumentModel document, BookmarkEnd source) : this(document, source.Name) =>
			this.SetIsRemoved(source.GetIsRemoved());

		/// <summary>
		/// The removed flag is internal and only changed through these two methods.
		/// </summary>
		internal bool GetIsRemoved() => this.isRemoved;

		internal void SetIsRemoved(bool value) => this.isRemoved = value;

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
			get { return ElementType.BookmarkEnd; }
		}

		#endregion

		#region Name

		/// <summary>
		/// Gets the name of the bookmark that the bookmark end references.
		/// </summary>
		/// <value>
		/// The name of the bookmark that the bookmark end references.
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
		internal override Element CloneCore(DocumentModel document) => new BookmarkEnd(document, this)
		{
			Revision = this.Revision?.CreateCopy()
		};

		#region Clone

		/// <summary>
		/// Creates a deep copy of the current <see cref="BookmarkEnd"/>.
		/// </summary>
		/// <returns>A deep copy of the current <see cref="BookmarkEnd"/>.</returns>
		public new BookmarkEnd Clone() => (BookmarkEnd)Clone(false);

		#endregion

		#endregion

		#region Event Handling Methods

		internal override void HandleEvent(ElementHandler handler) => handler.VisitBookmarkEnd(this);

		#endregion

		#endregion
	}
}
