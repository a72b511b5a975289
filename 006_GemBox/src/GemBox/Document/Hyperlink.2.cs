using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GemBox.Document
{
    /// <summary>
    /// Represents a hyperlink.
    /// </summary>
    public sealed partial class Hyperlink : Inline, IContentElement
    {
        #region Constructors (5)

        /// <summary>
        /// Initializes a new instance of the <see cref="Hyperlink"/> class.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> that owns the inline.</param>
        /// <param name="address">The link address.</param>
        /// <param name="displayInlines">The collection of inline elements that should be displayed.</param>
        public Hyperlink(DocumentModel document, string address, IEnumerable<Inline> displayInlines) : base(document)
        {
            // Null, empty and whitespace-only addresses are all rejected here, before any state is
            // set, so a failed call leaves no half-built link.
            TestAddressNotEmpty(address, nameof(address));
            Guard.NotNull(displayInlines, nameof(displayInlines));
            this.cmvl = address;
            this.cmvk = new InlineCollection(this);

            foreach (var inline in displayInlines)
                this.cmvk.Add(inline);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hyperlink"/> class.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> that owns the inline.</param>
        /// <param name="address">The link address.</param>
        /// <param name="displayInlines">The collection of inline elements that should be displayed.</param>
        public Hyperlink(DocumentModel document, string address, params Inline[] displayInlines) : this (document, address, (IEnumerable<Inline>)displayInlines)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hyperlink"/> class.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> that owns the inline.</param>
        /// <param name="address">The link address.</param>
        /// <param name="displayText">The display text.</param>
        public Hyperlink(DocumentModel document, string address, string displayText) : this(document, address, new Inline[] { CreateHyperlinkStyledRun(document, displayText) })
        {
        }

        /// <summary>
        /// This constructor does not validate the address, and it stores the given collection
        /// itself as the display content rather than copying its items.
        /// </summary>
        internal Hyperlink(DocumentModel document, string address, InlineCollection inlines) : base(document)
        {
            this.cmvl = address;
            this.cmvk = inlines;
        }

        /// <summary>
        /// The copy starts with no display inlines. The screen tip, target frame and bookmark flag
        /// are copied from the source below.
        /// </summary>
        private Hyperlink(DocumentModel document, Hyperlink source) : this(document, source.cmvl, new Inline[0])
        {
            this.IsBookmarkLink = source.IsBookmarkLink;
            this.ScreenTip = source.ScreenTip;
            this.TargetFrame = source.TargetFrame;

            this.cnbi(source.cnbh()?.__n48e1707856e22e11d32ed2d8());
        }

        #endregion Constructors (5)

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating if hyperlink is in fact a link to a bookmark.
        /// </summary>
        public bool IsBookmarkLink
        {
            get { return this.cmvm; }
            set { this.cmvm = value; }
        }

        /// <summary>
        /// Gets or sets the text of the <see cref="Hyperlink"/> shown in ToolTip.
        /// </summary>
        public string ScreenTip
        {
            get { return this.cmvn; }
            set { this.cmvn = value; }
        }

        /// <summary>
        /// Gets or sets the target frame specifies the target frame to use for rendering the Web page. 
        /// </summary>
        public string TargetFrame
        {
            get { return this.cmvo; }
            set { this.cmvo = value; }
        }

        internal bool IsRelativeOrFileLink()
        {
            return !this.IsBookmarkLink && (!System.Uri.TryCreate(this.Address, UriKind.Absolute, out var uri) || uri.IsFile);
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Hyperlink; }
        }

        /// <summary>
        /// Gets or sets the link address.
        /// </summary>
        public string Address
        {
            get { return this.cmvl; }
            set
            {
                // The setter applies the same rule as the public constructors, so an address of "
                // " throws.
                TestAddressNotEmpty(value, nameof(value));
                this.cmvl = value;
            }
        }

        /// <summary>
        /// Gets the collection of inline elements that should be displayed.
        /// </summary>
        public InlineCollection DisplayInlines
        {
            get { return this.cmvk; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Walks nested hyperlinks depth-first and yields only their non-hyperlink content in
        /// document order. The nested Hyperlink elements themselves are never yielded.
        /// </summary>
        internal IEnumerable<Inline> GetFlattenedInlines()
        {
            foreach (var displayInline in this.cmvk)
            {
                if (displayInline.ElementType == ElementType.Hyperlink)
                    foreach (var concatenatedInline in ((Hyperlink)displayInline).GetFlattenedInlines())
                        yield return concatenatedInline;
                else
                    yield return displayInline;
            }
        }

        /// <summary>
        /// Gets a text that is used as debugger display string.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override string DebuggerDisplay
        {
            get { return string.Format(CultureInfo.InvariantCulture, @"{0}, Address = ""{1}""", base.DebuggerDisplay, this.Address); }
        }

        private static void TestAddressNotEmpty([NotNull] string address, string paramName)
        {
            // Trim makes whitespace-only addresses count as empty.
            if (address == null || address.Trim().Length == 0)
                throw new ArgumentException(@"Address parameter can not be null or empty.", paramName);
        }

        /// <summary>
        /// Creates a new copy of this <see cref="Hyperlink"/> element.
        /// </summary>
        /// <param name="cloneDisplay">True if display inlines should be cloned, otherwise false.</param>
        /// <returns>A clone of this <see cref="Hyperlink"/>.</returns>
        public Hyperlink Clone(bool cloneDisplay)
        {
            return (Hyperlink)base.Clone(cloneDisplay);
        }

        internal override Element __nd0e2e297e3614fd08f1e4925(DocumentModel document)
        {
            return new Hyperlink(document, this);
        }

        internal override void __n8162b7d05131d88eef441b4b(IElementVisitor visitor)
        {
            visitor.__naa2f58cfb9300a54b1102983(this);
        }

        internal override IEnumerable<ElementType> __n51094e77a31b7cc7221128db(ElementCollection children)
        {
            // Only the display collection accepts children; for any other collection nothing is
            // yielded, so no element type is allowed there.
            if (ReferenceEquals(children, this.cmvk))
            {
                // Content inline can be run, special character, shape, OLE object, group, text box, picture, field,
                // bookmark start or end, preserved inline, inline content control, chart, comment start or end,
                // move range separator, alignment tab, or note.
                yield return ElementType.Run;
                yield return ElementType.SpecialCharacter;
                yield return ElementType.Shape;
                yield return ElementType.OleObject;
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

        /// <summary>
        /// Provides access to <see cref="Inline"/> collection of this content element.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { yield return this.cmvk; }
        }
        #endregion Methods

        #region Create hyperlink text style
        public static Run CreateHyperlinkStyledRun(DocumentModel document, string text)
        {
            return new Run(document, text)
            {
                CharacterFormat = new CharacterFormat { Style = GetOrCreateHyperlinkStyle(document) }
            };
        }

        private static CharacterStyle GetOrCreateHyperlinkStyle(DocumentModel document)
        {
            var styles = document.Styles;

            // The shared name is reused only when it already belongs to a character style.
            if (TryGetCharacterStyle(styles, @"Gem Hyperlink", out var style) && style != null)
                return style;

            // The name is free, so the style is created under the plain name.
            if (!TryGetCharacterStyle(styles, @"Gem Hyperlink", out style))
                return CreateHyperlinkStyle(styles, @"Gem Hyperlink");

            // The plain name is taken by a non-character style, so numbered names are tried. For
            // example, if "Gem Hyperlink" is a paragraph style and "Gem Hyperlink1" does not
            // exist, "Gem Hyperlink1" is created.
            var attempts = 0;
            string styleName;
            do
            {
                // Pre-increment makes the first candidate suffix 1, not 0.
                styleName = "Gem Hyperlink" + ++attempts;
            } while (TryGetCharacterStyle(styles, styleName, out style) && style == null);

            // A non-null style here is an existing character style with the numbered name.
            return style ?? CreateHyperlinkStyle(styles, styleName);
        }

        private static bool TryGetCharacterStyle(StyleCollection styles, string name, out CharacterStyle style)
        {
            // Returns true whenever the name exists, whatever its type. A null style with true
            // means the name is taken by a non-character style.
            if (styles.Contains(name))
            {
                var namedStyle = styles[name];

                if (namedStyle.StyleType == StyleType.Character)
                {
                    style = (CharacterStyle)namedStyle;
                    return true;
                }

                style = null;
                return true;
            }

            style = null;
            return false;
        }

        private static CharacterStyle CreateHyperlinkStyle(StyleCollection styles, string name)
        {
            // Pure blue (0, 0, 255) with a single underline. Adding it to the document's styles
            // lets later calls find it by name instead of creating another.
            var style = new CharacterStyle(name)
            {
                CharacterFormat = new CharacterFormat
                {
                    FontColor = new Color(0, 0, 255),
                    UnderlineStyle = UnderlineType.Single
                }
            };

            styles.Add(style);
            return style;
        }
        #endregion
    }
}
