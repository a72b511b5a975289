/*
 * Exposes the icon, color and opacity of a file-attachment annotation and renders its normal
 * appearance from a named icon appearance. The icon is stored in the annotation's Name entry.
 * Changing it resizes the annotation bounds to the icon's size and signals a change, and
 * UpdateCore later redraws from the current settings.
 */
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations;

using StaticPdfAppearanceNames = PdfAppearanceNames;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
using DebuggerDisplayAttribute = System.Diagnostics.DebuggerDisplayAttribute;

[DebuggerDisplay("{" + nameof(Icon) + "}")]
internal sealed class PdfFileAttachmentAppearance : PdfAppearance
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfFileAttachmentAnnotation annotation;

	internal PdfFileAttachmentAppearance(PdfFileAttachmentAnnotation annotation)
		: base(annotation.Dictionary)
	{
		this.annotation = annotation;
	}

	public PdfFileAttachmentIcon Icon
	{
		get => this.annotation.Name;
		set
		{
			if (value != this.Icon)
			{
				this.annotation.Name = value;

				// Note: Change annotation size to be size from appearance names.
				var annotationBounds = this.annotation.Bounds;
				var annotationIconSize = StaticPdfAppearanceNames.GetSize(StaticPdfAppearanceNames.ToName(value));
				// The top-left corner stays fixed because the lower edge is passed as Top minus
				// the icon height; for example, a box with Top 100 and an icon 20 high ends with
				// its lower edge at 80.
				this.annotation.Bounds = PdfRectangle.Create(annotationBounds.Left, annotationBounds.Top - annotationIconSize.Height, annotationIconSize);

				this.OnChanged();
			}
		}
	}

	public PdfColor? Color
	{
		get => this.ColorCore;
		set => this.ColorCore = value;
	}

	public double Opacity
	{
		// Stroke opacity is reported, and the setter writes stroke and fill opacity together, so
		// the two stay equal.
		get => this.StrokeOpacityCore;
		set
		{
			this.StrokeOpacityCore = value;
			this.FillOpacityCore = value;
		}
	}

	private protected override void UpdateCore()
	{
		var icon = this.Icon;
		var document = this.Document;

		// With icon None or no owning document, nothing is cleared or redrawn and the earlier
		// appearance stays in place.
		if (icon != PdfFileAttachmentIcon.None && document != null)
		{
			this.Clear();

			var appearanceName = StaticPdfAppearanceNames.ToName(icon);
			// A missing color falls back to white.
			var color = this.Color ?? PdfColors.White;
			var iconAppearance = StaticPdfAppearanceNames.GetAppearance(appearanceName, document, color, PdfAppearanceTrigger.Normal, true);

			var opacity = this.Opacity;
			if (opacity != 1.0)
				iconAppearance = StaticPdfAppearanceNames.ToTransparentAppearance(iconAppearance, opacity);

			this.Set(iconAppearance);
		}
	}
}
