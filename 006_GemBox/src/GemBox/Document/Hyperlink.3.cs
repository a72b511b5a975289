using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a hyperlink to a document, file, webpage/email in an external or internal location.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This element can have complex display content which can be inspected using the <see cref="Hyperlink.DisplayInlines"/>.
	/// </para>
	/// <para>
	/// The <see cref="Hyperlink.ScreenTip"/> and <see cref="Hyperlink.TargetFrame"/> properties are loaded/saved only for DOCX file format.
	/// </para>
	/// </remarks>
	// Schema: CT_Hyperlink
	public sealed class Hyperlink : Inline, IContentElement
	{
		string address;
		bool isBookmarkLink;
		string? screenTip;
		string? targetFrame;

		/// <summary>
		/// Initializes a new instance of the <see cref="Hyperlink"/> class for the specified document, address and collection of display inlines.
		/// </summary>
		public Hyperlink(DocumentModel document, string address, IEnumerable<Inline> displayInlines) : base(document)
		{
			AssertAddress(address, nameof(address));
			Utility.Assert.IsNotNull(displayInlines, nameof(displayInlines));

			// AssertAddress has already thrown on null, so the address is non-null here.
			this.address = address!;
			DisplayInlines = new InlineCollection(this);
			foreach (Inline inline in displayInlines)
				DisplayInlines.Add(inline);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Hyperlink"/> class for the specified document, address and collection of display inlines.
		/// </summary>
		// Reference: P:Word.Hyperlink.Address
		public Hyperlink(DocumentModel document, string address, params Inline[] displayInlines) : this(document, address, (IEnumerable<Inline>)displayInlines)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Hyperlink"/> class for the specified document, address and display text.
		/// </summary>
		// Reference: P:Word.Hyperlink.Address
		public Hyperlink(DocumentModel document, string address, string displayText) : this(document, address, CreateHyperlinkStyledRun(document, displayText))
		{
		}

		// Used by reader. It avoids creating an empty InlineCollection which is replaced with a parsed one.
		internal Hyperlink(DocumentModel document, string? address, InlineCollection displayInlines) : base(document)
		{
			// This reader path skips address validation, so the address may be null here.
			this.address = address!;
			this.DisplayInlines = displayInlines;
		}

		/// <summary>
		/// Display inlines start empty; screen tip, target frame and the bookmark flag are copied.
		/// </summary>
		Hyperlink(DocumentModel document, Hyperlink source) : base(document)
		{
			this.address = source.address;
			DisplayInlines = new InlineCollection(this);
			this.IsBookmarkLink = source.IsBookmarkLink;
			this.ScreenTip = source.ScreenTip;
			this.TargetFrame = source.TargetFrame;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this hyperlink refers to a bookmark.
		/// </summary>
		public bool IsBookmarkLink
		{
			get => isBookmarkLink;
			set => isBookmarkLink = value;
		}

		/// <summary>
		/// Gets or sets the screen tip text for this hyperlink.
		/// </summary>
		/// <remarks>
		/// This property is loaded/saved only for DOCX file format.
		/// </remarks>
		public string? ScreenTip
		{
			get => screenTip;
			set => screenTip = value;
		}

		/// <summary>
		/// Gets or sets the name of the destination target for this hyperlink.
		/// </summary>
		/// <remarks>
		/// This property is loaded/saved only for DOCX file format.
		/// </remarks>
		public string? TargetFrame
		{
			get => targetFrame;
			set => targetFrame = value;
		}

		internal bool IsPathFilePath()
		{
			if (this.IsBookmarkLink)
				return false;

			return !System.Uri.TryCreate(Address, System.UriKind.Absolute, out var uri) || uri.IsFile;
		}

		/// <summary>
		/// Gets the <see cref="ElementType.Hyperlink"/> value.
		/// </summary>
		public override ElementType ElementType => ElementType.Hyperlink;

		/// <summary>
		/// Gets or sets the address to the file, webpage/email, selected location in the document, or combination of these.
		/// </summary>
		/// <remarks>
		/// Setter throws <see cref="System.ArgumentException"/> when assigned value is an empty string or a string containing a white-space character.
		/// </remarks>
		public string Address
		{
			get => address;
			set
			{
				AssertAddress(value, "value");
				address = value;
			}
		}

		/// <summary>
		/// Gets a collection of inline elements that represent the display content for this hyperlink.
		/// </summary>
		public InlineCollection DisplayInlines { get; }

		internal IEnumerable<Inline> GetDisplayRuns()
		{
			foreach (var inline in DisplayInlines)
			{
				// Nested hyperlinks are flattened recursively. Every other inline, fields
				// included, is returned as it is.
				if (inline.ElementType == ElementType.Hyperlink)
				{
					foreach (var displayInline in ((Hyperlink)inline).GetDisplayRuns())
						yield return displayInline;
				}
				else
				{
					yield return inline;
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, @"{0}{{{1}}}", base.DebuggerDisplay, Address);
			}
		}

		static void AssertAddress([NotNull] string? address, string paramName)
		{
			// Only null, empty or all-whitespace addresses are rejected. An address with inner
			// spaces, such as "a b", passes.
			if (address == null || address.Trim().Length == 0)
				throw new System.ArgumentException(Resources.StringEmptyOrBlank, paramName);
		}

		/// <summary>
		/// Returns a deep copy of the current <see cref="Hyperlink"/> object, containing clones of child <see cref="Element"/> instances.
		/// </summary>
		/// <param name="cloneDisplay">
		/// Indicates whether <see cref="DisplayInlines"/> should be cloned (deep copied) as well.
		/// If display content is not needed this can be set to <see langword="false"/> for better cloning performance.
		/// </param>
		public new Hyperlink Clone(bool cloneDisplay)
		{
			return (Hyperlink)base.Clone(cloneDisplay);
		}

		// Base method overrides.

		internal override Element CloneCore(DocumentModel target)
		{
			return new Hyperlink(target, this) { Revision = Revision?.Clone() };
		}

		internal override void Accept(InlineVisitor visitor)
		{
			visitor.VisitHyperlink(this);
		}

		internal override IEnumerable<ElementType> GetSubtreeElementTypes(ElementCollection container)
		{
			if (ReferenceEquals(container, this.DisplayInlines))
			{
				yield return ElementType.Run;
				yield return ElementType.SpecialCharacter;
				yield return ElementType.Shape;
				yield return ElementType.Group;
				yield return ElementType.TextBox;
				yield return ElementType.Picture;
				yield return ElementType.Field;
				yield return ElementType.BookmarkStart;
				yield return ElementType.BookmarkEnd;
				yield return ElementType.PreservedInline;
				yield return ElementType.InlineContentControl;
				yield return ElementType.Chart;
				yield return ElementType.CommentStart;
				yield return ElementType.CommentEnd;
				yield return ElementType.MoveRangeSeparator;
				yield return ElementType.AlignmentTab;
				yield return ElementType.Note;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				yield return DisplayInlines;
			}
		}

		public static Run CreateHyperlinkStyledRun(DocumentModel document, string text)
		{
			// Each call returns a new run; the hyperlink style is looked up, or created if
			// missing.
			return new Run(document, text) { CharacterFormat = new CharacterFormat { Style = GetHyperlinkStyle(document) } };
		}

		static CharacterStyle GetHyperlinkStyle(DocumentModel document)
		{
			StyleCollection styles = document.Styles;
			// Check first implicit hyperlink style.
			if (TryGetStyle(styles, Resources.Style_Hyperlink, out var style))
			{
				if (style != null)
					return style;
			}
			else
			{
				// The base name is unused, so the style is created under it.
				return CreateStyle(styles, Resources.Style_Hyperlink);
			}

			// Check if at least one version of explicit hyperlink style exists.
			var count = 0;
			// ++count tries the base name followed by 1, 2, and so on. The loop ends at the first
			// unused name, and count then holds its number. For example, if the base name and
			// base+"1" are paragraph styles, base+"2" is created.
			while (TryGetStyle(styles, Resources.Style_Hyperlink + ++count, out style))
			{
				if (style != null)
					return style;
			}

			// Create new explicit hyperlink style.
			return CreateStyle(styles, Resources.Style_Hyperlink + count);
		}

		static bool TryGetStyle(StyleCollection styles, string name, out CharacterStyle? style)
		{
			if (styles.Contains(name))
			{
				var notNullStyle = styles[name];
				if (notNullStyle.StyleType == StyleType.Character)
				{
					style = (CharacterStyle)notNullStyle;
					return true;
				}

				// The name exists but is not a character style. Returning true with null tells the
				// caller the name is taken, so a numbered name is tried.
				style = null;
				return true;
			}

			style = null;
			return false;
		}

		static CharacterStyle CreateStyle(StyleCollection styles, string name)
		{
			var style = new CharacterStyle(name)
			{
				CharacterFormat = new CharacterFormat
				{
					FontColor = new Color(0, 0, 255),
					UnderlineStyle = UnderlineType.Single
				}
			};
			// The style is added to the document so later lookups find it rather than creating
			// another one.
			styles.Add(style);
			return style;
		}
	}
}
