/*
 * Builds the normal, rollover and down appearance forms of a push-button field from its border,
 * background, text and icon settings. The public properties only forward to the Core members of
 * the base field appearance, so they read and write state the base class keeps. Label and icon are
 * stored per trigger, and Label and Icon address the normal one. UpdateCore computes the rotated
 * size and transform once from the annotation bounds and orientation. It then calls Set for each
 * trigger, which draws background, border, then text and icon into a new form and stores it under
 * that trigger.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Drawing;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfButtonAppearance : PdfFieldAppearance
    {
        #region Constructors

        internal PdfButtonAppearance(PdfButtonField field) : base(field)
        {
        }

        #endregion Constructors

        #region Properties

        #region Background appearance

        public double BorderWidth { get => this.BorderWidthCore; set => this.BorderWidthCore = value; }

        public PdfBorderStyle BorderStyle { get => this.BorderStyleCore; set => this.BorderStyleCore = value; }

        public PdfLineDashPattern? BorderDashPattern { get => this.BorderDashPatternCore; set => this.BorderDashPatternCore = value; }

        public PdfColor? BorderColor { get => this.BorderColorCore; set => this.BorderColorCore = value; }

        public PdfColor? BackgroundColor { get => this.BackgroundColorCore; set => this.BackgroundColorCore = value; }

        #endregion Background appearance

        #region Text appearance

        public PdfColor FontColor { get => this.FontColorCore; set => this.FontColorCore = value; }

        public double FontSize { get => this.FontSizeCore; set => this.FontSizeCore = value; }

        public PdfFontFace? FontFace { get => this.FontFaceCore; set => this.FontFaceCore = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFont? Font { get => this.FontCore; set => this.FontCore = value; }

        #endregion Text appearance

        #region Icon appearance

        public PdfTextPlacement LabelPlacement { get => this.TextPlacementCore; set => this.TextPlacementCore = value; }

        public PdfScaleCondition IconScaleCondition { get => this.IconScaleConditionCore; set => this.IconScaleConditionCore = value; }

        public bool IconScaleProportional { get => this.IconScaleProportionalCore; set => this.IconScaleProportionalCore = value; }

        public bool IconFitToBounds { get => this.IconFitToBoundsCore; set => this.IconFitToBoundsCore = value; }

        public PdfPoint IconAlignment { get => this.IconAlignmentCore; set => this.IconAlignmentCore = value; }

        public string? Label
        {
            // Yields null when no text is stored for the normal trigger; GetLabel does the same
            // for any trigger.
            get => this.GetTextCore(PdfAppearanceTrigger.Normal)?.ToString();
            // The string is wrapped as a PdfString and stored under the normal trigger, the same
            // way SetLabel stores it for any trigger.
            set => this.SetTextCore(PdfAppearanceTrigger.Normal, PdfString.CreateOrNull(value));
        }

        public PdfForm? Icon
        {
            get => this.GetIconCore(PdfAppearanceTrigger.Normal);
            set => this.SetIconCore(PdfAppearanceTrigger.Normal, value);
        }

        public string? GetLabel(PdfAppearanceTrigger trigger)
        {
            return this.GetTextCore(trigger)?.ToString();
        }

        public void SetLabel(PdfAppearanceTrigger trigger, string? value)
        {
            this.SetTextCore(trigger, PdfString.CreateOrNull(value));
        }

        public PdfForm? GetIcon(PdfAppearanceTrigger trigger)
        {
            return this.GetIconCore(trigger);
        }

        public void SetIcon(PdfAppearanceTrigger trigger, PdfForm? value)
        {
            this.SetIconCore(trigger, value);
        }

        #endregion Icon appearance

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clearing comes first because Set may add nothing for the rollover and down triggers.
        /// </summary>
        private protected override void UpdateCore()
        {
            this.Clear();

            var document = this.Document;
            var bounds = this.Annotation.Bounds;

            // The rotated size and transform are computed once and shared by all three triggers.
            // Each form is drawn in the rotated size, and its transform places it onto the
            // annotation bounds.
            int normalizedRotate = PdfMatrix.GetNormalizedRotate(this.Orientation);
            var transformedSize = PdfSize.GetTransformedSize(bounds.Size, normalizedRotate);
            var transform = PdfMatrix.GetCounterclockwiseRotateTransform(normalizedRotate, bounds);

            this.Set(PdfAppearanceTrigger.Normal, document, transformedSize, transform);
            this.Set(PdfAppearanceTrigger.Rollover, document, transformedSize, transform);
            this.Set(PdfAppearanceTrigger.Down, document, transformedSize, transform);
        }

        private void Set(PdfAppearanceTrigger trigger, PdfDocument document, PdfSize size, PdfMatrix transform)
        {
            string? label = this.GetLabel(trigger);
            PdfForm? icon = this.GetIcon(trigger);

            // Rollover and down are skipped when they have neither label nor icon, while normal is
            // always built; a button with only a normal label therefore gets one form.
            if (string.IsNullOrEmpty(label) && icon is null && (trigger != PdfAppearanceTrigger.Normal))
                return;

            var result = new PdfForm(document, size) { Transform = transform };
            var content = result.Content;
            content.BeginEdit();

            // Background is drawn before the border so the border strokes over the fill; without a
            // background color, white is passed to the border drawing.
            PdfAppearance.DrawBackground(content, size, this.BackgroundColor, this.FillOpacityCore, invertFill: false);
            PdfAppearance.DrawBorder(content, size, this.BorderColor, this.BorderWidth, this.BorderStyle, this.BorderDashPattern, this.StrokeOpacityCore, this.BackgroundColor ?? PdfColors.White);

            var placement = this.LabelPlacement;
            // The label text is built only when the placement shows text, is null for an empty
            // label, and is disposed after drawing.
            using (var labeText = (placement != PdfTextPlacement.IconOnly) ? this.CreateLabelText(label) : null)
            {
                // Placement is recomputed from the label text and icon actually present, and
                // padding and alignment below are derived from the recomputed value.
                placement = PdfAppearance.CoerceTextPlacement(placement, labeText, icon);
                // With FontSize 0 the label is passed PdfScaleCondition.Always instead of
                // BothIconAndTextIsNeeded, and label padding is dropped entirely when
                // IconFitToBounds is set. The user's icon scale settings and IconAlignment (passed
                // twice) go to the icon.
                PdfAppearance.DrawTextAndIcon(content, size, labeText, icon, placement,
                    fontSize: double.NaN, this.GetBorderPadding(), this.IconFitToBounds, this.IconFitToBounds ? default : GetLabelPadding(placement, this.BorderWidth),
                    iconScaleCondition: (this.FontSize != 0) ? PdfScaleCondition.BothIconAndTextIsNeeded : PdfScaleCondition.Always, iconScaleProportional: true,
                    GetLabelAlignment(placement), PdfIconFit.CenterAlignment, default,
                    default, this.IconScaleCondition, this.IconScaleProportional, this.IconAlignment, this.IconAlignment, default);
            }

            content.EndEdit();

            // The finished form is stored for this trigger under the empty appearance state.
            this.Set(trigger, PdfAppearanceState.Empty, result);
        }

        /// <summary>
        /// Returns null for a null or empty label; otherwise the formatted text takes the field's
        /// text settings before the label is appended.
        /// </summary>
        private PdfFormattedText? CreateLabelText(string? label)
        {
            if (string.IsNullOrEmpty(label))
                return null;

            var result = new PdfFormattedText();
            this.Text.InitializeFormattedText(result);

            result.Append(label);

            return result;
        }

        /// <summary>
        /// Padding is a multiple of the border width chosen by placement, e.g. borderWidth 2 with
        /// TextRightOfIcon gives (3, 0, -1, 0). IconOnly, TextOverIcon and unlisted values get no
        /// padding.
        /// </summary>
        private static Thickness GetLabelPadding(PdfTextPlacement textPlacement, double borderWidth)
        {
            switch (textPlacement)
            {
                case PdfTextPlacement.IconOnly:
                    return default;

                case PdfTextPlacement.TextBelowIcon:
                    return new Thickness(0, borderWidth, 0, 0);

                case PdfTextPlacement.TextAboveIcon:
                    return new Thickness(0, 0.5 * borderWidth, 0, 0.75 * borderWidth);

                case PdfTextPlacement.TextRightOfIcon:
                    return new Thickness(1.5 * borderWidth, 0, -0.5 * borderWidth, 0);

                case PdfTextPlacement.TextLeftOfIcon:
                    return new Thickness(0.5 * borderWidth, 0, 0.5 * borderWidth, 0);

                case PdfTextPlacement.TextOverIcon:
                default:
                    return default;
            }
        }

        /// <summary>
        /// Alignment is given as fractions of the available area, with 0.5 meaning centered; e.g.
        /// TextAboveIcon gives (0.5, 1). TextOverIcon and unlisted values fall back to the icon's
        /// center alignment.
        /// </summary>
        private static PdfPoint GetLabelAlignment(PdfTextPlacement textPlacement)
        {
            switch (textPlacement)
            {
                case PdfTextPlacement.IconOnly:
                    return default;

                case PdfTextPlacement.TextBelowIcon:
                    return new PdfPoint(0.5, 0);

                case PdfTextPlacement.TextAboveIcon:
                    return new PdfPoint(0.5, 1);

                case PdfTextPlacement.TextRightOfIcon:
                    return new PdfPoint(1, 0.5);

                case PdfTextPlacement.TextLeftOfIcon:
                    return new PdfPoint(0, 0.5);

                case PdfTextPlacement.TextOverIcon:
                default:
                    return PdfIconFit.CenterAlignment;
            }
        }

        #endregion Methods
    }
}
