using System;
using System.Diagnostics;
using GemBox.Document.Tracking;
using System.Diagnostics.CodeAnalysis;
namespace GemBox.Document.Drawing
{
    /// <summary>
    /// Represents the base class for drawing elements, such as <see cref="Shape"/>, <see cref="Group"/> and <see cref="PreservedDrawingElement"/>
    /// which have the <see cref="Layout"/> property.
    /// </summary>
    public abstract partial class DrawingElement : Inline, IPaginator, IFormatOwner<CharacterFormatData>, IPropertyContainer<CharacterFormatData>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DrawingElement" /> class with the document.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        internal DrawingElement(DocumentModel document) : base(document)
        {
            // The format starts as the store's default, so the format owner never holds null
            // before a format is assigned.
            characterFormat = document.GetCharacterFormatStore().GetDefaultFormat();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingElement" /> class with the document and layout.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        /// <param name="layout">The layout of the drawing element. <see cref="InlineLayout" />, <see cref="FloatingLayout" /> and <see cref="ClippedLayout" /> are supported.</param>
        /// <exception cref="ArgumentNullException"><paramref name="layout"/> is a null reference.</exception>
        internal DrawingElement(DocumentModel document, Layout layout) : this(document)
        {
            // Only this constructor checks the layout; the document-only constructor leaves it
            // unassigned, so its callers must set it before Layout or GetDrawingSize is read.
            if (layout == null)
                throw new ArgumentNullException(nameof(layout));
            this.layout = layout;
        }

        /// <summary>
        /// The behavior value is held as an untyped object and handed over as the same reference,
        /// as PreservedDrawingElement cloning does.
        /// </summary>
        internal object BehaviorInternal => behavior;
        internal void SetBehaviorInternal(object value) { behavior = value; }

        /// <summary>
        /// Gets or sets the drawing element layout.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is a null reference.</exception>
        public Layout Layout
        {
            get { return layout; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                layout = value;
            }
        }

        CharacterFormatData IFormatOwner<CharacterFormatData>.GetFormat() { return characterFormat; }
        /// <summary>
        /// A null format falls back to the store's default, so this element always holds a format.
        /// </summary>
        void IFormatOwner<CharacterFormatData>.SetFormat(CharacterFormatData value) { characterFormat = value ?? Document.GetCharacterFormatStore().GetDefaultFormat(); }
        PropertyCollection<CharacterFormatData> IFormatOwner<CharacterFormatData>.GetFormatCollection() { return Document.GetCharacterFormatStore().GetFormats(); }
        bool IPropertyContainer<CharacterFormatData>.TryGetPropertyOwner<U>(Func<CharacterFormatData, U> getProperty, out U value)
        {
            return PropertyHelper.TryGetProperty(this, getProperty, out value);
        }

        internal CharacterFormat GetCharacterFormatInternal() => new CharacterFormat(this);
        /// <summary>
        /// Null resets the format to the default and returns early, so no format change revision is
        /// updated on that path.
        /// </summary>
        internal void SetCharacterFormatInternal(CharacterFormat value)
        {
            if (value == null)
            {
                characterFormat = Document.GetCharacterFormatStore().GetDefaultFormat();
                return;
            }

            // The field is passed by reference, so SetOwners can replace the stored format.
            value.SetOwners(this, ref characterFormat);

            // After a format change, this element is registered with the format change revision it
            // already carries.
            if (FormatChangeRevision != null)
                ((Tracking.CharacterFormatRevision)FormatChangeRevision).AddElement(this);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tracking.CharacterFormatRevision FormatChangeRevision
        {
            // A new CharacterFormat wrapper is built on every access; the revision lives on the
            // wrapped format, not on the wrapper.
            get { return GetCharacterFormatInternal().formatChangeRevision; }
            set
            {
                if (value == null)
                {
                    GetCharacterFormatInternal().formatChangeRevision = null;
                    return;
                }

                // Only FormatChange revisions are accepted; any other type throws before the
                // element or document is registered.
                if (value.RevisionType != RevisionType.FormatChange)
                    throw new InvalidOperationException(nameof(FormatChangeRevision) + " revision must have " + nameof(RevisionType) + "=" + RevisionType.FormatChange.ToString() + ", but has " + value.RevisionType.ToString());

                ((Tracking.CharacterFormatRevision)value).AddElement(this);
                ((Tracking.CharacterFormatRevision)value).AddDocument(Document);
                GetCharacterFormatInternal().formatChangeRevision = (Tracking.CharacterFormatRevision)value;
            }
        }

        /// <summary>
        /// Gets drawing size.
        /// </summary>
        internal Size GetDrawingSize()
        {
            // Non-floating layouts use the stored size as is; only floating layouts need the setup
            // of the page holding the element.
            if (layout.GetFloatingLayout() == null)
                return layout.Size;

            var pageSetup = GetElementPage().PageSetup;
            return new Size(GetDrawingWidth(pageSetup), GetDrawingHeight(pageSetup));
        }

        private double GetDrawingWidth(PageSetup pageSetup)
        {
            var horizontalPosition = layout.GetFloatingLayout().GetHorizontalPosition();
            // A positive position value is used as a factor of a page length. For example, a Page
            // anchor with page width 612 and value 0.5 gives 306; a Margin anchor with margins 72
            // and 72 gives (612 - 144) * 0.5 = 234. A zero or negative value, or any other anchor,
            // keeps the stored width.
            if (horizontalPosition.Value > 0)
            {
                double baseValue;
                switch (horizontalPosition.RelativeTo)
                {
                    case HorizontalPositionAnchor.Page:
                        baseValue = pageSetup.PageWidth;
                        break;
                    case HorizontalPositionAnchor.LeftMargin:
                        baseValue = pageSetup.PageMargins.Left;
                        break;
                    case HorizontalPositionAnchor.RightMargin:
                        baseValue = pageSetup.PageMargins.Right;
                        break;
                    case HorizontalPositionAnchor.Margin:
                        baseValue = pageSetup.PageWidth - (pageSetup.PageMargins.Left + pageSetup.PageMargins.Right);
                        break;
                    default:
                        return layout.Size.Width;
                }

                return baseValue * horizontalPosition.Value;
            }

            return layout.Size.Width;
        }

        private double GetDrawingHeight(PageSetup pageSetup)
        {
            // Only Page, TopMargin, BottomMargin and Margin scale the height; any other anchor, or a value
            // of zero or less, keeps the stored height.
            var verticalPosition = layout.GetFloatingLayout().GetVerticalPosition();
            if (verticalPosition.Value > 0)
            {
                double baseValue;
                switch (verticalPosition.RelativeTo)
                {
                    case VerticalPositionAnchor.Page:
                        baseValue = pageSetup.PageHeight;
                        break;
                    case VerticalPositionAnchor.TopMargin:
                        baseValue = pageSetup.PageMargins.Top;
                        break;
                    case VerticalPositionAnchor.BottomMargin:
                        baseValue = pageSetup.PageMargins.Bottom;
                        break;
                    case VerticalPositionAnchor.Margin:
                        baseValue = pageSetup.PageHeight - (pageSetup.PageMargins.Top + pageSetup.PageMargins.Bottom);
                        break;
                    default:
                        return layout.Size.Height;
                }

                return baseValue * verticalPosition.Value;
            }

            return layout.Size.Height;
        }

        /// <summary>
        /// Gets or sets the value indicating whether to hide the drawing element.
        /// </summary>
        public bool Hidden
        {
            get
            {
                // Reading does not create metadata, so checking Hidden allocates nothing; setting
                // it goes through Metadata and creates it.
                if (!HasMetadata())
                    return false;
                return Metadata.GetHidden();
            }
            set { Metadata.SetHidden(value); }
        }

        /// <summary>
        /// Gets the metadata for this drawing element.
        /// </summary>
        public DrawingMetadata Metadata
        {
            get
            {
                // Metadata is created on first access, so HasMetadata treats created but empty
                // metadata as absent.
                if (metadata == null)
                    metadata = new DrawingMetadata();
                return metadata;
            }
        }

        internal void SetMetadataInternal(DrawingMetadata value) { metadata = value; }
        internal bool HasMetadata() { return metadata != null && !metadata.IsEmpty(); }

        /// <summary>
        /// Creates a new <see cref="DrawingElement"/> instance that is a copy of the current instance.
        /// </summary>
        /// <param name="cloneDescendants">Specifies whether to clone the shape items.</param>
        public new DrawingElement Clone(bool cloneDescendants)
        {
            // The base clone's runtime type comes from the subclass CloneCore, which is why the
            // cast holds.
            return (DrawingElement)base.Clone(cloneDescendants);
        }

        /// <summary>
        /// Formats current <see cref="DrawingElement" /> object into page-based layout.
        /// </summary>
        public FormattedDrawingElement FormatDrawing()
        {
            return FormatDrawing(null);
        }

        /// <summary>
        /// Formats current <see cref="DrawingElement" /> object into page-based layout using specified options.
        /// </summary>
        /// <param name="options">The options for formatting and pagination.</param>
        public FormattedDrawingElement FormatDrawing(PaginatorOptions options)
        {
            // The layout's own size is used as the formatting area, in points.
            return FormatDrawing(Layout.Size.Width, Layout.Size.Height, LengthUnit.Point, options);
        }

        /// <summary>
        /// Formats current <see cref="DrawingElement" /> object into page-based layout using specified options.
        /// </summary>
        /// <param name="width">The width of a page or content area in which current instance will be formatted.</param>
        /// <param name="height">The height of a page or content area in which current instance will be formatted.</param>
        /// <param name="unit">The length unit of a page or content area in which current instance will be formatted.</param>
        public FormattedDrawingElement FormatDrawing(double width, double height, LengthUnit unit)
        {
            return FormatDrawing(width, height, unit, null);
        }

        /// <summary>
        /// Pagination uses the default formatting with no options.
        /// </summary>
        FormattedPageElement IPaginator.Format()
        {
            return FormatDrawing();
        }
    }
}
