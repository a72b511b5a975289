using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents an appearance for <see cref="PdfButtonField"/> widgets.
    /// </summary>
    public sealed class PdfButtonAppearance : PdfFieldAppearance
    {
        internal PdfButtonAppearance(PdfButtonField owner) : base(owner)
        { }

        #region Border

        /// <summary>
        /// Gets or sets the border width measured in points.
        /// </summary>
        public double BorderWidth
        {
            get => this.GetBorderWidth();
            set => this.SetBorderWidth(value);
        }

        /// <summary>
        /// Gets or sets a specifier that determines whether <see cref="PdfButtonField"/> border appears beveled (three-dimensional) or solid (flat).
        /// </summary>
        public PdfBorderStyle BorderStyle
        {
            get => this.GetBorderStyle();
            set => this.SetBorderStyle(value);
        }

        /// <summary>
        /// Gets or sets an array specifying the dash pattern that is used while drawing <see cref="PdfButtonField"/> border.
        /// </summary>
        public PdfLineDashPattern BorderDashPattern
        {
            get => this.GetBorderDashPattern();
            set => this.SetBorderDashPattern(value);
        }

        #endregion

        #region Background

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public PdfColor? BorderColor
        {
            get => this.GetBorderColor();
            set => this.SetBorderColor(value);
        }

        /// <summary>
        /// Gets or sets the color of the <see cref="PdfButtonField"/> background.
        /// </summary>
        public PdfColor? BackgroundColor
        {
            get => this.GetBackgroundColor();
            set => this.SetBackgroundColor(value);
        }

        #endregion

        #region Font

        /// <summary>
        /// Gets or sets the font color to be used when displaying the text on <see cref="PdfButtonField"/>.
        /// </summary>
        public PdfColor FontColor
        {
            get => this.GetFontColor();
            set => this.SetFontColor(value);
        }

        /// <summary>
        /// Gets or sets the size of the font to be used when the field's text is drawn.
        /// </summary>
        public double FontSize
        {
            get => this.GetFontSize();
            set => this.SetFontSize(value);
        }

        /// <summary>
        /// Gets or sets the font for the text drawn on the <see cref="PdfButtonField"/>.
        /// </summary>
        public PdfFontFace FontFace
        {
            get => this.GetFontFace();
            set => this.SetFontFace(value);
        }

        internal PdfFont GetLabelFont() => this.GetFontInternal();

        internal void SetLabelFont(PdfFont? value) => this.SetFontInternal(value);

        #endregion

        /// <summary>
        /// Gets or sets the layout of the text with respect to the icon.
        /// </summary>
        public PdfTextPlacement LabelPlacement
        {
            get => this.GetLabelPlacement();
            set => this.SetLabelPlacement(value);
        }

        /// <summary>
        /// Gets or sets the scale condition for when to scale the icon.
        /// </summary>
        public PdfScaleCondition IconScaleCondition
        {
            get => this.GetIconScaleCondition();
            set => this.SetIconScaleCondition(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether when scaling the icon, it should be scaled proportionally or non-proportionally.
        /// </summary>
        public bool IconScaleProportional
        {
            get => this.GetIconScaleProportional();
            set => this.SetIconScaleProportional(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether when scaling the icon, it should be scaled towards the bounds of <see cref="PdfButtonField"/> rectangle or towards the inside of the border square.
        /// </summary>
        public bool IconFitToBounds
        {
            get => this.GetIconFitToBounds();
            set => this.SetIconFitToBounds(value);
        }

        /// <summary>
        /// Gets or sets the normalized coordinates of resulting point of scaled icon content on the top of the <see cref="PdfButtonField"/> rectangle.
        /// </summary>
        public Content.PdfPoint IconAlignment
        {
            get => this.GetIconAlignment();
            set => this.SetIconAlignment(value);
        }

        /// <summary>
        /// Gets or sets text shown inside the <see cref="PdfButtonField"/> rectangle.
        /// </summary>
        public string? Label
        {
            get => this.GetLabelInternal(PdfAppearanceTrigger.Normal)?.ToString();
            set => this.SetLabelInternal(PdfAppearanceTrigger.Normal, PdfString.CreateOrNull(value));
        }

        /// <summary>
        /// Gets or sets an icon that will be shown inside the <see cref="PdfButtonField"/> rectangle.
        /// </summary>
        public PdfForm? Icon
        {
            get => this.GetIconInternal(PdfAppearanceTrigger.Normal);
            set => this.SetIconInternal(PdfAppearanceTrigger.Normal, value);
        }

        /// <inheritdoc cref="Label"/>
        public string? GetLabel(PdfAppearanceTrigger trigger) => this.GetLabelInternal(trigger)?.ToString();

        /// <inheritdoc cref="Label"/>
        public void SetLabel(PdfAppearanceTrigger trigger, string? value) => this.SetLabelInternal(trigger, PdfString.CreateOrNull(value));

        /// <inheritdoc cref="Icon"/>
        public PdfForm? GetIcon(PdfAppearanceTrigger trigger) => this.GetIconInternal(trigger);

        /// <inheritdoc cref="Icon"/>
        public void SetIcon(PdfAppearanceTrigger trigger, PdfForm? value) => this.SetIconInternal(trigger, value);

        /// <summary>
        /// Creates a new <see cref="Content.PdfForm"/> based on specified image and sets it as an icon shown inside the <see cref="PdfButtonField"/> rectangle.
        /// </summary>
        /// <param name="value">The image that will be used when creating a new <see cref="Content.PdfForm"/>.</param>
        /// <param name="trigger">The appearance trigger for which appearance will be set. Usually, this should be <see cref="PdfAppearanceTrigger.Normal" />.</param>
        /// <returns>The <see cref="Content.PdfForm"/> that was created using <paramref name="value"/> image.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public PdfForm SetIcon(PdfImage value, PdfAppearanceTrigger trigger = PdfAppearanceTrigger.Normal)
        {
            // The icon form has the image's own width and height, and the image is drawn at its
            // origin.
            PdfArgumentChecks.ThrowIfNull(value, nameof(value));

            var icon = new PdfForm(this.Document, new Content.PdfSize(value.Width, value.Height));
            icon.Content.BeginEdit();
            icon.Content.DrawImage(value, new Content.PdfPoint(0, 0));
            // Editing is ended before the form is set as the icon, so the icon has finished
            // content.
            icon.Content.EndEdit(false, false);

            this.SetIcon(trigger, icon);

            return icon;
        }

        private protected override void RebuildAppearance()
        {
            // Icon observers are refreshed first so later icon changes trigger a rebuild again.
            this.UpdateIconObservers();

            var document = this.Document;
            var rectangle = this.GetWidget().Bounds;

            // For a rotated widget the bounding box takes rotated dimensions and the transform
            // maps it back onto the widget rectangle; 90 degrees on 100 by 40 gives 40 by 100.
            var orientation = Content.PdfMatrix.NormalizeAngle(this.Orientation);
            var boundingBox = Content.PdfSize.ScaleRotated(rectangle.ToSize(), orientation, 1);
            var transform = Content.PdfMatrix.CreateInverseRotatedPage(orientation, rectangle);

            // Normal is built first and always; Rollover and Down are skipped when they have
            // neither label nor icon.
            this.UpdateAppearance(PdfAppearanceTrigger.Normal, document, boundingBox, transform);
            this.UpdateAppearance(PdfAppearanceTrigger.Rollover, document, boundingBox, transform);
            this.UpdateAppearance(PdfAppearanceTrigger.Down, document, boundingBox, transform);
        }

        private void UpdateAppearance(PdfAppearanceTrigger trigger, PdfDocument document, in Content.PdfSize bounds, in Content.PdfMatrix transform)
        {
            var label = this.GetLabel(trigger);
            var icon = this.GetIcon(trigger);

            if (string.IsNullOrEmpty(label) && icon == null && trigger != PdfAppearanceTrigger.Normal)
                return;

            var appearance = new Content.PdfForm(document, bounds) { Transform = transform };
            var content = appearance.Content;

            content.BeginEdit();

            // Background is drawn before the border so the border stays visible above it.
            PdfAppearance.DrawBackgroundAppearance(content, bounds, this.BackgroundColor, this.GetResources(),
                false);

            // White is the fallback color passed along with the border settings when no background
            // color is set.
            PdfAppearance.DrawBorderAppearance(content, bounds, this.BorderColor, this.BorderWidth, this.BorderStyle,
                this.BorderDashPattern, this.GetAnnotationStyleDashGap(), this.BackgroundColor ?? Content.PdfColors.White,
                false);

            var placement = this.LabelPlacement;

            // With IconOnly placement no text is built, even when a label is set.
            var formattedText = placement != PdfTextPlacement.IconOnly ? this.ToFormattedText(label) : null;
            try
            {
                // Placement is normalized against what is present, such as a missing label or
                // icon.
                placement = PdfAppearance.NormalizeLabelPlacement(placement, formattedText, icon);

                // A font size of zero means auto size, so the text is always scaled; any other
                // size is never scaled.
                PdfAppearance.DrawCaptionAppearances(content, bounds, formattedText, icon,
                    placement, double.NaN, this.GetContentPadding(false), this.IconFitToBounds,
                    this.IconFitToBounds ? default(EdgeThickness) : GetMinIconFitBounds(placement, this.BorderWidth),
                    this.FontSize != 0 ? PdfScaleCondition.Never : PdfScaleCondition.Always,
                    true, GetIconAlignment(placement), PdfViewportSettings.DefaultAlignment,
                    default(Content.PdfPoint), default(EdgeThickness),
                    this.IconScaleCondition, this.IconScaleProportional, this.IconAlignment, this.IconAlignment, default(Content.PdfPoint));
            }
            finally
            {
                ((System.IDisposable?)formattedText)?.Dispose();
            }

            // The appearance is registered only after editing has ended, under the given trigger
            // with an unspecified state.
            content.EndEdit(false, false);

            this.Set(trigger, PdfAppearanceState.Unspecified, appearance);
        }

        private Content.PdfFormattedText? ToFormattedText(string? text)
        {
            // Null or empty text returns null, which marks the caption as having no label.
            if (string.IsNullOrEmpty(text))
                return null;

            var textBlockProperties = new Content.PdfFormattedText();

            this.GetTextAdditionalProperties().Initialize(textBlockProperties);

            textBlockProperties.Append(text!);

            return textBlockProperties;
        }

        /// <summary>
        /// Margins proportional to the border width, used only when the icon does not fit to the
        /// bounds; TextRightOfIcon with width 2 gives 3 on the left and -1 on the right.
        /// </summary>
        private static EdgeThickness GetMinIconFitBounds(PdfTextPlacement placement, double borderWidth) => placement switch
        {
            PdfTextPlacement.IconOnly => default(EdgeThickness),
            PdfTextPlacement.TextBelowIcon => new EdgeThickness(0, borderWidth, 0, 0),
            PdfTextPlacement.TextAboveIcon => new EdgeThickness(0, 0.5 * borderWidth, 0, 0.75 * borderWidth),
            PdfTextPlacement.TextRightOfIcon => new EdgeThickness(1.5 * borderWidth, 0, -0.5 * borderWidth, 0),
            PdfTextPlacement.TextLeftOfIcon => new EdgeThickness(0.5 * borderWidth, 0, 0.5 * borderWidth, 0),
            _ => default(EdgeThickness),
        };

        /// <summary>
        /// Anchors the icon away from the text side, with coordinates normalized to 0 to 1;
        /// TextBelowIcon puts the icon at horizontal middle and vertical 0.
        /// </summary>
        private static Content.PdfPoint GetIconAlignment(PdfTextPlacement placement) => placement switch
        {
            PdfTextPlacement.IconOnly => default(Content.PdfPoint),
            PdfTextPlacement.TextBelowIcon => new Content.PdfPoint(0.5, 0),
            PdfTextPlacement.TextAboveIcon => new Content.PdfPoint(0.5, 1),
            PdfTextPlacement.TextRightOfIcon => new Content.PdfPoint(1, 0.5),
            PdfTextPlacement.TextLeftOfIcon => new Content.PdfPoint(0, 0.5),
            PdfTextPlacement.TextOverIcon => PdfViewportSettings.DefaultAlignment,
            _ => PdfViewportSettings.DefaultAlignment
        };
    }
}
