using System;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents the appearance of the button field.
	/// </summary>
	public sealed class PdfButtonAppearance : PdfFieldAppearance
	{
		/// <summary>
		/// Initializes new instance of <see cref="PdfButtonAppearance"/> class.
		/// </summary>
		/// <param name="field">The field owning the appearance.</param>
		internal PdfButtonAppearance(PdfButtonField field) : base(field)
		{
		}

		/// <summary>
		/// Gets or sets the width of the border. Set to zero to display no border.
		/// </summary>
		public double BorderWidth
		{
			get => this.GetBorderWidth();
			set => this.SetBorderWidth(value);
		}

		/// <summary>
		/// Gets or sets the border style represented as <see cref="PdfBorderStyle"/>.
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get => this.GetBorderStyle();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets the dash pattern that shall be used in painting a dashed border line.
		/// </summary>
		/// <exception cref="PdfDocumentException">Setting wrong dash pattern.</exception>
		public PdfLineDashPattern BorderDashPattern
		{
			get => this.GetBorderDashPattern();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets the border color. Set to <c>null</c> to remove border color.
		/// </summary>
		/// <exception cref="PdfDocumentException">Setting wrong <see cref="PdfShapeBuilder.ColorSpace"/> of the <paramref name="value"/>.</exception>
		public PdfColor? BorderColor
		{
			get => this.GetBorderColor();
			set => this.SetBorderColor(value);
		}

		/// <summary>
		/// Gets or sets the background color. Set to <c>null</c> to remove background color.
		/// </summary>
		/// <exception cref="PdfDocumentException">Setting wrong <see cref="PdfShapeBuilder.ColorSpace"/> of the <paramref name="value"/>.</exception>
		public PdfColor? BackgroundColor
		{
			get => this.GetBackgroundColor();
			set => this.SetBackgroundColor(value);
		}

		/// <summary>
		/// Gets or sets the font color.
		/// </summary>
		/// <exception cref="PdfDocumentException">Setting wrong <see cref="PdfShapeBuilder.ColorSpace"/> of the <paramref name="value"/>.</exception>
		public PdfColor FontColor
		{
			get => this.GetFontColor();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets the size, in points.
		/// </summary>
		public double FontSize
		{
			get => this.GetFontSize();
			set => this.SetFontSize(value);
		}

		/// <summary>
		/// Gets or sets the font face.
		/// </summary>
		/// <exception cref="ArgumentNullException">Set to <c>null</c>.</exception>
		public PdfFontFace FontFace
		{
			get => this.GetFontFace();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets the <see cref="PdfFont"/> instance of the appearance.
		/// </summary>
		internal PdfFont GetFont()
			=> this.GetAppearanceFont();

		/// <summary>
		/// Sets the <see cref="PdfFont"/> instance of the appearance.
		/// </summary>
		/// <param name="font">The font to be set.</param>
		internal void SetFont(PdfFont font)
		{
			this.Set(font);
		}

		/// <summary>
		/// Gets or sets text layout placement relative to the icon for button annotations with presentation state "Down" or "Rollover".
		/// </summary>
		/// <remarks>
		/// If this is set to <see cref="PdfTextPlacement.IconOnly"/>, the label is not drawn.
		/// </remarks>
		public PdfTextPlacement LabelPlacement
		{
			get => this.GetLabelPlacement();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets condition under which button icon may be scaled for button annotations
		/// with presentation state "Down" or "Rollover".
		/// </summary>
		public PdfScaleCondition IconScaleCondition
		{
			get => this.GetIconScaleCondition();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets presentation state "Down" or "Rollover", indicating
		/// if button icon should be scaled proportionally rather than to fill
		/// the annotation rectangle completely for button annotations.
		/// </summary>
		public bool IconScaleProportional
		{
			get => this.GetIconScaleProportional();
			set => this.SetIconScaleProportional(value);
		}

		/// <summary>
		/// Gets or sets whether button icon shall be scaled to fit bounds for button annotations.
		/// </summary>
		public bool IconFitToBounds
		{
			get => this.GetIconFitToBounds();
			set => this.SetIconFitToBounds(value);
		}

		/// <summary>
		/// Gets or sets a point within the icon that shall be placed at <see cref="PdfButtonField.Bounds"/> for button annotation.
		/// </summary>
		public PdfPoint IconAlignment
		{
			get => this.GetIconAlignment();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets the button text.
		/// </summary>
		public string Label
		{
			get => this.Get(PdfAppearanceTrigger.Normal)?.ToString();
			// An empty or null label removes the entry rather than storing an empty string.
			set => this.Set(PdfAppearanceTrigger.Normal, PdfString.CreateOrNull(value));
		}

		/// <summary>
		/// Gets or sets the button icon form.
		/// </summary>
		public PdfForm Icon
		{
			get => this.GetForm(PdfAppearanceTrigger.Normal);
			set => this.Set(PdfAppearanceTrigger.Normal, value);
		}

		/// <summary>
		/// Gets the button text for specific <paramref name="trigger"/>.
		/// </summary>
		/// <param name="trigger">The appearance trigger.</param>
		public string GetLabel(PdfAppearanceTrigger trigger)
			=> this.Get(trigger)?.ToString();

		/// <summary>
		/// Sets the button text for specific <paramref name="trigger"/>
		/// that will be favored by supported consumers.
		/// </summary>
		/// <param name="trigger">The appearance trigger.</param>
		/// <param name="value">The text to set. Use empty string or <c>null</c> to remove it.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="trigger"/> is invalid.</exception>
		public void SetLabel(PdfAppearanceTrigger trigger, string value)
			=> this.Set(trigger, PdfString.CreateOrNull(value));

		/// <summary>
		/// Gets the button icon form for specific <paramref name="trigger"/>.
		/// </summary>
		/// <param name="trigger">The appearance trigger.</param>
		public PdfForm GetIcon(PdfAppearanceTrigger trigger)
			=> this.GetForm(trigger);

		/// <summary>
		/// Sets the button icon form for specific <paramref name="trigger"/>
		/// that will be favored by supported consumers.
		/// </summary>
		/// <param name="trigger">The appearance trigger.</param>
		/// <param name="value">The icon form to set. Use <c>null</c> to remove it.</param>
		public void SetIcon(PdfAppearanceTrigger trigger, PdfForm value)
			=> this.Set(trigger, value);

		/// <summary>
		/// Sets the button icon image for specific <paramref name="trigger"/>
		/// that will be favored by supported consumers.
		/// </summary>
		/// <param name="value">The icon image.</param>
		/// <param name="trigger">The appearance trigger.</param>
		/// <exception cref="PdfDocumentException">
		///  Image's <see cref="PdfImage.Document"/> is not <c>null</c>
		///  and doesn't match this document.
		/// </exception>
		/// <exception cref="PdfDestroyedObjectException">
		///  Image is explicitly destroyed or its <see cref="PdfImage.Document"/> is destroyed.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		///  <paramref name="trigger"/> is invalid.
		/// </exception>
		public PdfForm SetIcon(PdfImage value, PdfAppearanceTrigger trigger = PdfAppearanceTrigger.Normal)
		{
			value.Notice(nameof(value));

			// The icon form matches the image size, so the image fills the form exactly at its
			// origin.
			var icon = new PdfForm(document, new PdfSize(value.Width, value.Height));

			icon.Content.BeginEdit();
			icon.Content.DrawImage(value, new PdfPoint(0, 0));
			// The edit must be closed before the form is set as an icon so that its content is
			// written out.
			icon.Content.EndEdit(false);

			this.SetIcon(trigger, icon);

			return icon;
		}

		/// <summary>
		/// Updates the field's default appearance.
		/// </summary>
		/// <remarks>
		/// Default appearance is used when user wants to set field's value
		/// while there is not a proper appearance yet.
		/// </remarks>
		private protected override void UpdateDefaultAppearance()
		{
			// Font resources are brought up to date first, since the label text below draws with
			// the appearance font.
			this.UpdateFontResources();

			var document = this.document;

			var bounds = this.GetWidget().Bounds;

			// Apply the inverse rotation on the size.
			var rotation = PdfMatrix.GetRotationAngle(this.Orientation);
			// Bounds are in page space, so the size is rotated back to the field's own
			// orientation; a 90 degree field swaps width and height.
			PdfSize size = PdfSize.Create(bounds.GetSize(), rotation, 1);

			// Use the field's rotation as the initial form's rotation.
			var transformation = PdfMatrix.GetRotation(rotation, bounds);

			// Create appearance forms for all relevant appearance triggers
			this.UpdateDefaultAppearance(PdfAppearanceTrigger.Normal, document, size, transformation);
			// Rollover and Down forms are built only when they have their own label or icon, as
			// the check in the helper shows.
			this.UpdateDefaultAppearance(PdfAppearanceTrigger.Rollover, document, size, transformation);
			this.UpdateDefaultAppearance(PdfAppearanceTrigger.Down, document, size, transformation);
		}

		/// <summary>
		/// Updates the button field appearance form for the specified <paramref name="trigger"/>.
		/// </summary>
		/// <param name="trigger">The appearance trigger.</param>
		/// <param name="document">The field's document.</param>
		/// <param name="size">The desired form size.</param>
		/// <param name="matrix">The desired form transformation matrix.</param>
		private void UpdateDefaultAppearance(PdfAppearanceTrigger trigger, PdfDocument document,
			PdfSize size, PdfMatrix matrix)
		{
			var label = this.GetLabel(trigger);
			var icon = this.GetIcon(trigger);

			// Normal is always built; other triggers with no label or icon are skipped so they
			// keep whatever appearance they already have.
			if (string.IsNullOrEmpty(label) && icon == null && trigger != PdfAppearanceTrigger.Normal)
				return;

			var form = new PdfForm(document, size) { Transform = matrix };
			var content = form.Content;

			content.BeginEdit();

			// Draw background and border.
			PdfAppearance.Draw(content, size, this.BackgroundColor, this.GetBackgroundStyle(), false);
			// The border is drawn after the background so it paints over it; with no background
			// white is used as the contrast color.
			PdfAppearance.Draw(content, size, this.BorderColor, this.BorderWidth, this.BorderStyle, this.BorderDashPattern,
				this.GetBorderRadius(), this.BackgroundColor ?? PdfColors.White, false);

			var labelPlacement = this.LabelPlacement;

			// Buttons with label placement "IconOnly" don't draw the label.
			var labeltext = labelPlacement == PdfTextPlacement.IconOnly ? null : this.CreateLabelText(label);

			// A null label is allowed in the using statement and then nothing is disposed.
			using (labeltext)
			{
				// The placement is adjusted to what is actually present, for example when only the
				// label or only the icon exists.
				labelPlacement = PdfAppearance.GetPlacement(labelPlacement, labeltext, icon);

				// A font size of zero means automatic size, so the text is always scaled to fit;
				// any other size is never scaled.
				PdfAppearance.Draw(content, size, labeltext, icon, labelPlacement, double.NaN,
					this.GetPadding(false), this.IconFitToBounds, IconFitToBounds ? default : GetLabelPlacementOffset(labelPlacement, this.BorderWidth),
					this.FontSize != 0 ? PdfScaleCondition.Never : PdfScaleCondition.Always, true,
					GetLabelAlignment(labelPlacement), PdfPoints.Center, default(PdfPoint), default(ContentPadding),
					this.IconScaleCondition, this.IconScaleProportional, this.IconAlignment, this.IconAlignment, default(PdfPoint));
			}

			content.EndEdit(false);

			// The form is stored under the trigger's appearance state name, replacing any earlier
			// form for that trigger.
			this.Set(trigger, PdfAppearanceState.Name, form);
		}

		/// <summary>
		/// Creates the <see cref="PdfFormattedText"/> from the field's font, font
		/// color and font size properties and the provided <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The label text.</param>
		private PdfFormattedText CreateLabelText(string value)
		{
			// An empty label yields null so that no empty text block is laid out next to the icon.
			if (string.IsNullOrEmpty(value))
				return null;

			var text = new PdfFormattedText();

			this.GetFontFormat().Apply(text);
			text.Append(value);

			return text;
		}

		/// <summary>
		/// Gets placement offset for the label.
		/// </summary>
		/// <param name="placement">The label placement.</param>
		/// <param name="borderWidth">The border width.</param>
		private static ContentPadding GetLabelPlacementOffset(PdfTextPlacement placement, double borderWidth)
		{
			// Offsets grow with the border width so the label keeps clear of thicker borders; at
			// width 2, text right of the icon gets 3 on one side and -1 on the other.
			return placement switch
			{
				PdfTextPlacement.IconOnly => default,
				PdfTextPlacement.TextBelowIcon => new ContentPadding(0, borderWidth, 0, 0),
				PdfTextPlacement.TextAboveIcon => new ContentPadding(0, 0.5 * borderWidth, 0, 0.75 * borderWidth),
				PdfTextPlacement.TextRightOfIcon => new ContentPadding(1.5 * borderWidth, 0, -0.5 * borderWidth, 0),
				PdfTextPlacement.TextLeftOfIcon => new ContentPadding(0.5 * borderWidth, 0, 0.5 * borderWidth, 0),
				PdfTextPlacement.TextOverIcon => default,
				_ => default,
			};
		}

		/// <summary>
		/// Gets alignment for the label.
		/// </summary>
		/// <param name="placement">The label placement.</param>
		private static PdfPoint GetLabelAlignment(PdfTextPlacement placement)
		{
			// Alignment points are fractions of the box, where 0.5, 0 centers the label
			// horizontally at the bottom edge.
			return placement switch
			{
				PdfTextPlacement.IconOnly => default,
				PdfTextPlacement.TextBelowIcon => new PdfPoint(0.5, 0),
				PdfTextPlacement.TextAboveIcon => new PdfPoint(0.5, 1),
				PdfTextPlacement.TextRightOfIcon => new PdfPoint(1, 0.5),
				PdfTextPlacement.TextLeftOfIcon => new PdfPoint(0, 0.5),
				PdfTextPlacement.TextOverIcon => PdfPoints.Center,
				_ => PdfPoints.Center,
			};
		}
	}
}
