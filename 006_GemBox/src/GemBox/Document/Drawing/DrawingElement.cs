using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using GemBox.Document.Tracking;

namespace GemBox.Document.Drawing
{
    /// <summary>
    /// Represents an element that can be placed inside a <see cref="Canvas"/>.
    /// </summary>
    public abstract class DrawingElement : Inline, IElementSource
    {
        private TextStyle formatData;
        private Layout layout;
        private DrawingMetadata metadata;

        internal DrawingElement(DocumentModel document) : base(document)
        {
            // Every element starts with the provider's default style, so formatData is never null
            // after construction.
            formatData = document.GetStyleProvider().CreateDefaultStyle();
        }

        internal DrawingElement(DocumentModel document, Layout layout) : this(document)
        {
            // This constructor requires a layout and throws on null.
            this.layout = layout ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865334243));
        }

        /// <summary>
        /// Gets or sets the element layout.
        /// </summary>
        /// <value>The layout.</value>
        public Layout Layout
        {
            get => layout;
            set
            {
                // The layout can never be set to null after construction.
                ArgumentValidator.CheckNotNull(value, ResourceStrings.GetString(-1865273197));
                layout = value;
            }
        }

        TextStyle IFormatHolder<TextStyle>.GetFormat() => formatData;

        /// <summary>
        /// A null format resets to the default style instead of storing null.
        /// </summary>
        void IFormatHolder<TextStyle>.SetFormat(TextStyle format) => formatData = format ?? Document.GetStyleProvider().CreateDefaultStyle();

        StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.GetStyleDescriptor() => Document.GetStyleProvider().GetDescriptor();

        bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> getAttribute, out U attribute) =>
            ElementFinder<U>.Find<U>(this, getAttribute, out attribute);

        /// <summary>
        /// Gets or sets the character formatting for the element.
        /// </summary>
        /// <value>The element character formatting.</value>
        /// <seealso cref="DocumentModel.DefaultCharacterFormat" />
        public CharacterFormat CharacterFormat
        {
            // Each read returns a new wrapper over this element. Changes made through it apply to
            // the element's own format data.
            get => new CharacterFormat(this);
            set
            {
                // Assigning null resets to the default style. Otherwise the given format is copied
                // into the existing data.
                if (value == null)
                    formatData = Document.GetStyleProvider().CreateDefaultStyle();
                else
                    value.Copy(this, ref formatData);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CharacterFormatRevision FormatRevision
        {
            get
            {
                // With no revision on the character format, there is no revision wrapper.
                if (CharacterFormat.Revision == null)
                    return null;

                return new CharacterFormatRevision(this, CharacterFormat.Revision);
            }
            set
            {
                // Setting null clears the revision.
                if (value == null)
                {
                    CharacterFormat.Revision = null;
                }
                else if (value.RevisionType != RevisionType.FormatChange)
                {
                    throw new InvalidOperationException(string.Concat(ResourceStrings.GetString(-1865329875), value.RevisionType.ToString()));
                }
                else
                {
                    CharacterFormat.Revision = value.GetValue();
                }
            }
        }

        internal Size GetPageSize() =>
            GetSizeInSection(GetSection());

        internal Size GetSizeInSection(Section section)
        {
            // Without a location the stored layout size is returned. With one, each axis is a
            // fraction of a page dimension. For example, a horizontal value of 0.5 relative to a
            // 612-point page width gives 306.
            if (layout.GetLocation() == null)
                return layout.Size;
            else
                return new Size(
                    GetHorizontalAnchoredPosition(section.PageSetup),
                    GetVerticalAnchoredPosition(section.PageSetup));
        }

        private double GetHorizontalAnchoredPosition(PageSetup pageSetup)
        {
            var position = layout.GetLocation().GetHorizontalPosition();
            // A value of zero or below is not treated as a fraction, so the layout width is kept.
            if (position.Value > 0)
            {
                double coefficient;
                switch (position.RelativeTo)
                {
                    case HorizontalPositionAnchor.Page:
                        coefficient = pageSetup.PageWidth;
                        break;
                    case HorizontalPositionAnchor.LeftMargin:
                        coefficient = pageSetup.PageMargins.Left;
                        break;
                    case HorizontalPositionAnchor.RightMargin:
                        coefficient = pageSetup.PageMargins.Right;
                        break;
                    case HorizontalPositionAnchor.Margin:
                        // The margin area is the page width less both side margins. For example,
                        // 612 − (72 + 72) = 468, and a value of 0.25 gives 117.
                        coefficient = pageSetup.PageWidth - (pageSetup.PageMargins.Left + pageSetup.PageMargins.Right);
                        break;
                    // Any other anchor keeps the layout width rather than scaling.
                    default:
                        return layout.Size.Width;
                }

                return coefficient * position.Value;
            }
            else
                return layout.Size.Width;
        }

        private double GetVerticalAnchoredPosition(PageSetup pageSetup)
        {
            var position = layout.GetLocation().GetVerticalPosition();
            // A value of zero or below keeps the layout height, as on the horizontal axis.
            if (position.Value > 0)
            {
                double coefficient;
                switch (position.RelativeTo)
                {
                    case VerticalPositionAnchor.Page:
                        coefficient = pageSetup.PageHeight;
                        break;
                    case VerticalPositionAnchor.TopMargin:
                        coefficient = pageSetup.PageMargins.Top;
                        break;
                    case VerticalPositionAnchor.BottomMargin:
                        coefficient = pageSetup.PageMargins.Bottom;
                        break;
                    case VerticalPositionAnchor.Margin:
                        coefficient = pageSetup.PageHeight - (pageSetup.PageMargins.Top + pageSetup.PageMargins.Bottom);
                        break;
                    // Any other anchor keeps the layout height.
                    default:
                        return layout.Size.Height;
                }

                return coefficient * position.Value;
            }
            else
                return layout.Size.Height;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element will be hidden.
        /// </summary>
        public bool Hidden
        {
            get
            {
                // This reads the field through HasCustomMetadata, so asking for the flag does not
                // create metadata. Metadata that is missing or empty means not hidden.
                if (!HasCustomMetadata())
                    return false;

                return Metadata.IsHidden();
            }
            set
            {
                // Setting the flag always creates metadata if there is none.
                Metadata.SetIsHidden(value);
            }
        }

        /// <summary>
        /// Gets or sets for the element the metadata that can be saved and read from the documents of supporting formats.
        /// </summary>
        public DrawingMetadata Metadata
        {
            get
            {
                // Metadata is created on first access, so this getter never returns null.
                if (metadata == null)
                    metadata = new DrawingMetadata();

                return metadata;
            }
        }

        /// <summary>
        /// A null can be stored here, and the next read of Metadata will then create a new
        /// instance.
        /// </summary>
        internal void SetMetadata(DrawingMetadata metadata) => this.metadata = metadata;

        /// <summary>
        /// Metadata that exists but is empty counts the same as no metadata.
        /// </summary>
        internal bool HasCustomMetadata() => metadata != null && !metadata.IsEmpty();

        /// <summary>
        /// By default there is no padding. Derived elements may override this.
        /// </summary>
        internal virtual Padding GetPadding() => Padding.None;

        #region Clone

        /// <summary>
        /// Creates a new <see cref="DrawingElement"/> instance that is a copy of the current element.
        /// </summary>
        /// <param name="cloneDescendants">Specify <b>true</b> or <b>false</b>.</param>
        /// <returns>A new element that is a copy of this element.</returns>
        public new DrawingElement Clone(bool cloneDescendants) => (DrawingElement)base.Clone(cloneDescendants);

        #endregion

        #region Format

        /// <summary>
        /// Formats the drawing element.
        /// </summary>
        /// <returns>The formatted drawing element.</returns>
        public FormattedDrawingElement FormatDrawing() => FormatDrawing(null);

        /// <summary>
        /// Formats the drawing element with the options for the document paginator when producing the document's paginated view.
        /// </summary>
        /// <param name="options">The paginator options when producing the document's paginated view.</param>
        /// <returns>The formatted drawing element.</returns>
        public FormattedDrawingElement FormatDrawing(PaginatorOptions options) =>
            FormatDrawing(this.Layout.Size.Width, this.Layout.Size.Height, LengthUnit.Point, options);

        /// <summary>
        /// Formats the drawing element with the specified maximum allowed width and height, accompanied with the measurement unit.
        /// </summary>
        /// <param name="width">The maximum allowed width of formatted drawing element.</param>
        /// <param name="height">The maximum allowed height of formatted drawing element.</param>
        /// <param name="unit">The unit of width and height values.</param>
        /// <returns>The formatted drawing element.</returns>
        public FormattedDrawingElement FormatDrawing(double width, double height, LengthUnit unit) =>
            FormatDrawing(width, height, unit, null);

        /// <summary>
        /// Formats the drawing element with the specified maximum allowed width and height, accompanied with the measurement unit.
        /// </summary>
        /// <param name="width">The maximum allowed width of formatted drawing element.</param>
        /// <param name="height">The maximum allowed height of formatted drawing element.</param>
        /// <param name="unit">The unit of width and height values.</param>
        /// <param name="options">The paginator options when producing the document's paginated view.</param>
        /// <returns>The formatted drawing element.</returns>
        public FormattedDrawingElement FormatDrawing(double width, double height, LengthUnit unit, PaginatorOptions options)
        {
            // A missing options object falls back to default paginator options, so later reads of
            // options never see null.
            if (options == null)
                options = new PaginatorOptions();

            // The formatter comes from the owning document, so an element without one cannot be
            // formatted.
            if (Document == null)
                throw new InvalidOperationException(ResourceStrings.GetString(-1865334270));
            Paginator paginator;
            var builder = Document.CreateFormatter(options, null, options.UseAdvancedTextFormatting, false, false, out paginator, null);

            return FormatWith(width, height, unit, options, builder, paginator);
        }

        /// <summary>
        /// Formats the drawing element with the specified paginator options at the size of its layout.
        /// </summary>
        /// <param name="options">The paginator options when producing the document's paginated view.</param>
        /// <param name="builder">The document layout builder.</param>
        /// <param name="paginator">The document paginator.</param>
        /// <returns>The formatted drawing element.</returns>
        internal FormattedDrawingElement FormatWith(PaginatorOptions options, DocumentLayoutBuilder builder, Paginator paginator) =>
            FormatWith(this.Layout.Size.Width, this.Layout.Size.Height, LengthUnit.Point, options, builder, paginator);

        /// <summary>
        /// Formats the drawing element with the specified paginator options and with the specified maximum allowed width and height, accompanied with the measurement unit.
        /// </summary>
        /// <param name="width">The maximum allowed width of formatted drawing element.</param>
        /// <param name="height">The maximum allowed height of formatted drawing element.</param>
        /// <param name="unit">The unit of width and height values.</param>
        /// <param name="options">The paginator options when producing the document's paginated view.</param>
        /// <param name="builder">The document layout builder.</param>
        /// <param name="paginator">The document paginator.</param>
        /// <returns>The formatted drawing element.</returns>
        private FormattedDrawingElement FormatWith(double width, double height, LengthUnit unit, PaginatorOptions options, DocumentLayoutBuilder builder, Paginator paginator)
        {
            var matcher = new ElementMatcher();
            if (Document == null)
                throw new InvalidOperationException(ResourceStrings.GetString(-1865334270));
            // Preserved elements cannot be laid out alone, so formatting them is rejected before
            // any frame is built.
            if (this is PreservedDrawingElement)
                throw new NotSupportedException(ResourceStrings.GetString(-1865334091));

            // The frame created for this element is captured so the matcher can find its entry
            // after measuring.
            var drawContext = new DrawContext2(builder.CreateDrawingFrame(this, out var frame), paginator, builder.GetStreamHolder(), null, null, false, options.UseAdvancedTextFormatting);
            matcher.Frame = frame;
            // Composition runs inside the text layout scope. Measuring happens only after that
            // scope is disposed.
            using (WriterExtensions.CreateTextLayout(drawContext, options?.RenderingMode ?? RenderingMode.Default))
                drawContext.Compose();
            drawContext.Measure(null);
            // Only page 1 is searched, and the entry is found by reference identity with the
            // frame, not by equality.
            var drawingItem = ((AnchorCollection)drawContext.GetPages().GetContent(1)).GetEntries().Find(matcher.MatchesElement);

            // If no entry refers to the frame, the result is null instead of an exception.
            if (drawingItem == null)
                return null;

            // The item is moved to the origin so the formatted view does not carry its position on
            // the page.
            drawingItem.SetLocation(default(Vector2));

            switch (this)
            {
                case TextBox textBox:
                    // With ResizeShapeToFitText, the measured size replaces the requested width
                    // and height. The measured height is also written back into the layout, so
                    // this call changes the element itself.
                    if (textBox.TextBoxFormat.AutoFit == TextAutoFit.ResizeShapeToFitText)
                    {
                        width = drawingItem.GetTransformation().GetWidth();
                        height = drawingItem.GetTransformation().GetHeight();
                        // The measured sizes are already in points.
                        unit = LengthUnit.Point;

                        // The layout keeps its width and stores the measured height in points.
                        layout.Size = new Size(layout.Size.Width, LengthUnitConverter.Convert(height, unit, LengthUnit.Point));
                    }

                    break;
            }

            // The builder and draw context are handed to the formatted element keyed by their
            // types.
            var context = new Dictionary<Type, object>()
            {
                { typeof(DocumentLayoutBuilder), builder },
                { typeof(DrawContext2), drawContext }
            };
            // The view size is always passed in points, whatever unit the caller used.
            return new FormattedDrawingElement(this, new ElementProcessor(drawingItem, drawContext.GetPages().GetPage(1), drawContext, new SizeD(LengthUnitConverter.Convert(width, unit, LengthUnit.Point), LengthUnitConverter.Convert(height, unit, LengthUnit.Point))), context);
        }

        #endregion

        IObjectMap IElementSource.Format() => FormatDrawing();

        /// <summary>
        /// The matcher holds the frame to compare, so Find can take a method group.
        /// </summary>
        private sealed class ElementMatcher
        {
            internal object Frame;

            internal bool MatchesElement(AnchorEntry entry) => ReferenceEquals(entry.GetElement(), Frame);
        }
    }
}
