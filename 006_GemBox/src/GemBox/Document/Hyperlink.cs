/*
 * Represents a hyperlink inline that owns a collection of display inlines and an address. The
 * public constructors validate the address and copy the supplied inlines into a new owned
 * collection, while the internal constructor adopts a collection as given. When display text is
 * passed as a string, it is wrapped in a run whose character style is looked up or created in the
 * document's style collection. Cloning goes through a private copy constructor that copies the
 * address, the link flags and the saved properties, but starts with empty display inlines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GemBox.Document
{
    public sealed partial class Hyperlink : Inline, IContentElement
    {
        /// <summary>
        /// Skips address and null validation and stores the given collection reference directly as
        /// this hyperlink's display inlines.
        /// </summary>
        internal Hyperlink(DocumentModel document, string address, InlineCollection displayInlines)
            : base(document)
        {
            this.address = address;
            this.displayInlines = displayInlines;
        }

        /// <summary>
        /// Rejects an address that is null, empty or whitespace and a null sequence, then adds each
        /// supplied inline to a fresh collection owned by this hyperlink.
        /// </summary>
        public Hyperlink(DocumentModel document, string address, IEnumerable<Inline> displayInlines)
            : base(document)
        {
            ValidateAddress(address, ResourceStrings.GetString(-1865347318));
            ArgumentValidator.ThrowIfNull(displayInlines, ResourceStrings.GetString(-1865347204));

            this.address = address;
            this.displayInlines = new InlineCollection(this);

            foreach (var inline in displayInlines)
                this.displayInlines.Add(inline);
        }

        public Hyperlink(DocumentModel document, string address, params Inline[] displayInlines)
            : this(document, address, (IEnumerable<Inline>)displayInlines)
        {
        }

        /// <summary>
        /// Builds a single run from the text, styled through CreateHyperlinkStyledRun, so the style
        /// may be added to the document as a side effect.
        /// </summary>
        public Hyperlink(DocumentModel document, string address, string displayText)
            : this(document, address, new Inline[] { CreateHyperlinkStyledRun(document, displayText) })
        {
        }

        /// <summary>
        /// Used by CloneElement. The display collection starts empty, and saved properties are
        /// cloned only when the source has any.
        /// </summary>
        private Hyperlink(DocumentModel document, Hyperlink source)
            : this(document, source.address, Array.Empty<Inline>())
        {
            this.IsBookmarkLink = source.IsBookmarkLink;
            this.ScreenTip = source.ScreenTip;
            this.TargetFrame = source.TargetFrame;
            this.SetSavedProperties(source.GetSavedProperties()?.Clone());
        }

        public bool IsBookmarkLink { get => isBookmarkLink; set => isBookmarkLink = value; }

        public string ScreenTip { get => screenTip; set => screenTip = value; }

        public string TargetFrame { get => targetFrame; set => targetFrame = value; }

        internal bool IsLocalAddress()
        {
            if (this.IsBookmarkLink)
                return false;

            return !Uri.TryCreate(this.Address, UriKind.Absolute, out var uri) || uri.IsFile;
        }

        public override ElementType ElementType => ElementType.Hyperlink;

        public string Address
        {
            get => address;
            set
            {
                // Uses the same null and whitespace check as the constructors, so an invalid value
                // leaves the old address unchanged.
                ValidateAddress(value, ResourceStrings.GetString(-1865273197));

                address = value;
            }
        }

        public InlineCollection DisplayInlines => displayInlines;

        /// <summary>
        /// Descends recursively into nested hyperlinks and yields their leaf inlines in place of
        /// the nested link, keeping document order; non-hyperlink inlines are yielded as they are.
        /// </summary>
        internal IEnumerable<Inline> GetFlattenedInlines()
        {
            foreach (var inline in this.displayInlines)
            {
                if (inline.ElementType == ElementType.Hyperlink)
                {
                    foreach (var inline2 in ((Hyperlink)inline).GetFlattenedInlines())
                        yield return inline2;
                }
                else
                    yield return inline;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override string DebuggerDisplay
            => string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865251894), base.DebuggerDisplay, this.Address);

        private static void ValidateAddress([System.Diagnostics.CodeAnalysis.NotNull] string address, string paramName)
        {
            // Trimming makes an all-whitespace address count as empty.
            if (address == null || address.Trim().Length == 0)
                throw new ArgumentException(ResourceStrings.GetString(-1865347241), paramName);
        }

        public Hyperlink Clone(bool cloneDisplay)
            => (Hyperlink)base.Clone(cloneDisplay);

        internal override Element CloneElement(DocumentModel document) => new Hyperlink(document, this);

        internal override void Accept(ElementVisitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Lists the element types allowed as children, but only for this hyperlink's own display
        /// collection; for any other collection the sequence is empty.
        /// </summary>
        internal override IEnumerable<ElementType> GetElementTypes(ElementCollection relationsTo)
        {
            if (ReferenceEquals(relationsTo, this.displayInlines))
            {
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
                yield return ElementType.EditableRangeStart;
                yield return ElementType.EditableRangeEnd;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<ElementCollection> IContentElement.Content { get { yield return this.displayInlines; } }

        public static Run CreateHyperlinkStyledRun(DocumentModel document, string text)
        {
            var run = new Run(document, text);

            // A new format is assigned, so the run carries only the hyperlink character style.
            var characterFormat = new CharacterFormat
            {
                Style = GetHyperlinkStyle(document)
            };

            run.CharacterFormat = characterFormat;

            return run;
        }

        /// <summary>
        /// Reuses the base style id if it holds a character style, or creates a style with that id
        /// if it is absent. If the id is taken by a style of another type, suffixed ids 1, 2, … are
        /// probed, skipping ids held by non-character styles. For example, if the base id and
        /// base+"1" are paragraph styles and base+"2" is absent, base+"2" is created.
        /// </summary>
        private static CharacterStyle GetHyperlinkStyle(DocumentModel document)
        {
            var styles = document.Styles;

            if (TryGetCharacterStyle(styles, ResourceStrings.GetString(-1865347182), out var hyperlinkStyle))
            {
                if (hyperlinkStyle != null)
                    return hyperlinkStyle;
            }
            else
            {
                return CreateHyperlinkStyle(styles, ResourceStrings.GetString(-1865347182));
            }

            var index = 0;
            string styleId;

            // Non-character matches continue the loop, an existing character style is returned,
            // and the first free id breaks out to be created.
            while (true)
            {
                styleId = ResourceStrings.GetString(-1865347182) + ++index;

                if (TryGetCharacterStyle(styles, styleId, out hyperlinkStyle))
                {
                    if (hyperlinkStyle == null)
                        continue;

                    return hyperlinkStyle;
                }

                break;
            }

            return CreateHyperlinkStyle(styles, styleId);
        }

        /// <summary>
        /// Returns true whenever the id exists, with a null style if its type is not Character.
        /// This lets the caller tell an id that is occupied by another style type from one that is
        /// free.
        /// </summary>
        private static bool TryGetCharacterStyle(StyleCollection styles, string styleId, out CharacterStyle characterStyle)
        {
            if (styles.Contains(styleId))
            {
                var style = styles[styleId];

                if (style.StyleType == StyleType.Character)
                {
                    characterStyle = (CharacterStyle)style;
                    return true;
                }
                else
                {
                    characterStyle = null;
                    return true;
                }
            }

            characterStyle = null;
            return false;
        }

        /// <summary>
        /// Creates the style with a font color of (0, 0, 255) and a single underline, then adds it
        /// to the collection so later lookups find and reuse it.
        /// </summary>
        private static CharacterStyle CreateHyperlinkStyle(StyleCollection styles, string styleId)
        {
            var hyperlinkStyle = new CharacterStyle(styleId)
            {
                CharacterFormat = new CharacterFormat
                {
                    FontColor = new Color(0, 0, 255),
                    UnderlineStyle = UnderlineType.Single
                }
            };

            styles.Add(hyperlinkStyle);

            return hyperlinkStyle;
        }
    }
}
