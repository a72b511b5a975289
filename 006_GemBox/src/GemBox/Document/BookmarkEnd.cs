namespace GemBox.Document
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Represents an inline <see cref="Document.BookmarkEnd"/> – an end of the placed bookmark.
	/// </summary>
	/// <example>
	/// The following example demonstrates how to create and add bookmark member elements: <see cref="BookmarkStart"/> and <see cref="BookmarkEnd"/>.
	/// <code>
	/// using GemBox.Document;
	///
	/// class Program
	/// {
	///     static void Main(string[] args)
	///     {
	///         ComponentInfo.SetLicense("FREE-LIMITED-KEY");
	///
	///         var document = new DocumentModel();
	///         var paragraph = document.Sections.Add(new Section(document)).Blocks.Add(new Paragraph(document));
	///
	///         var bookmarkStart = new BookmarkStart(document, "Bookmark");
	///         var bookmarkEnd = new BookmarkEnd(document, "Bookmark");
	///
	///         paragraph.Inlines.Add(new Run(document, "Some text and "));
	///         paragraph.Inlines.Add(bookmarkStart);
	///         paragraph.Inlines.Add(new Run(document, "more"));
	///         paragraph.Inlines.Add(bookmarkEnd);
	///         paragraph.Inlines.Add(new Run(document, " text."));
	///
	///         document.Save("Result.docx");
	///     }
	/// }
	/// </code>
	/// </example>
	/// <seealso cref="BookmarkStart"/>
	/// <seealso cref="Document.BookmarkEnd"/>
	public sealed partial class BookmarkEnd : Inline
	{
		#region Constructors

		/// <inheritdoc/>
		/// <param name="name">The bookmark name. Cannot be <c>null</c>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c>.</exception>
		public BookmarkEnd(DocumentModel document, string name)
			: base(document)
		{
			// Only null is rejected. An empty name is accepted.
			this.name = name ?? throw new ArgumentNullException(nameof(name));
		}

		/// <summary>
		/// Reached only through CloneForDocument. Passing the name to the public constructor
		/// repeats the null check.
		/// </summary>
		private BookmarkEnd(DocumentModel document, BookmarkEnd source)
			: this(document, source.Name)
		{
			// The broken flag is copied so the clone keeps the same state. BookmarkStart has no
			// such flag.
			this.SetFlag(source.GetFlag());
			// A null property set stays null. Otherwise the copy gets a clone rather than the
			// source's instance.
			this.SetProperties(source.GetProperties()?.Clone());
		}

		internal bool GetFlag()
		{
			return this.isBroken;
		}

		internal void SetFlag(bool value)
		{
			this.isBroken = value;
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public override ElementType ElementType
		{
			get { return ElementType.BookmarkEnd; }
		}

		/// <summary>
		/// Gets the bookmark name.
		/// </summary>
		/// <value>The bookmark name.</value>
		public string Name => this.name;

		/// <inheritdoc/>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			// The invariant culture keeps the debugger text the same under every locale.
			get { return string.Format(CultureInfo.InvariantCulture, "{0}, Name = {1}", base.DebuggerDisplay, this.Name); }
		}

		#endregion

		#region Methods

		internal override Element CloneForDocument(DocumentModel document)
		{
			return new BookmarkEnd(document, this);
		}

		/// <summary>
		/// Clones this bookmark end.
		/// </summary>
		/// <returns>The cloned bookmark end.</returns>
		public BookmarkEnd Clone()
		{
			return (BookmarkEnd)this.Clone(false);
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion
	}
}
