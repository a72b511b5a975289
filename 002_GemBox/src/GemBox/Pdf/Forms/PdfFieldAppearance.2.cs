namespace GemBox.Pdf.Forms
{
    using GemBox.Pdf.Annotations;
    using GemBox.Pdf.Objects;

    /// <summary>
    /// Represents a <see cref="PdfField" />'s default appearance.
    /// </summary>
    public abstract class PdfFieldAppearance : PdfAppearance
    {
		/// <summary>
		/// Appearance settings are stored in the field's own dictionary.
		/// </summary>
		private protected PdfFieldAppearance(PdfField field)
			: base(field.GetDictionary())
		{
		}

		private protected virtual PdfField GetField() => (PdfField)this.GetPdfAnnotation();

		/// <summary>
		/// Gets or sets a text orientation on the field's widget annotation.
		/// </summary>
		/// <value>
		/// 0, 90, 180, 270.
		/// </value>
		public int Orientation
		{
			get => this.GetOrientation();
			// Values other than 0, 90, 180 and 270 cause an exception.
			set => this.SetOrientationOrThrow(value);
		}

		/// <inheritdoc/>
		internal sealed override PdfString BackgroundColor
		{
			// Reading resolves the value through parent fields, while writing sets only this
			// dictionary.
			get => (PdfString)this.GetField().GetInheritableProperty(PdfAppearance.BackgroundColorInfo);
			set => base.BackgroundColor = value;
		}

		/// <inheritdoc/>
		internal sealed override int? BorderColor
		{
			// Returns null when no dictionary in the chain defines a border color.
			get => ((PdfInteger)this.GetField().GetInheritableProperty(PdfAppearance.BorderColorInfo))?.Value;
			set => base.BorderColor = value;
		}
	}
}
