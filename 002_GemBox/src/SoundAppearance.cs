using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;

/// <summary>
/// The appearance of a sound annotation. Icon kind, fill color and line width map to the
/// annotation's icon, interior color and border width. Changing the kind resizes the bounds to the
/// icon's size and invalidates the appearance. UpdateAppearance rebuilds the form only when an icon
/// is set and the annotation belongs to a document; it uses white when no fill is set and adjusts
/// the form for non-default line widths.
/// </summary>
internal sealed class SoundAppearance : PdfAppearance
{
	private readonly PdfSoundAnnotation annotation;

	internal SoundAppearance(PdfSoundAnnotation annotation) : base(annotation.GetDictionary())
	{
		this.annotation = annotation;
	}

	public SoundIconKind GetKind()
	{
		return annotation.GetIcon();
	}

	public void SetKind(SoundIconKind kind)
	{
		if (kind != GetKind())
		{
			annotation.SetIcon(kind);
			PdfRectangle bounds = annotation.Bounds;
			PdfSize size = AppearanceBuilder.GetSize(AppearanceBuilder.GetAppearanceKind(kind));
			// The bottom edge moves so the top-left corner stays fixed; a top of 700 with an icon
			// height of 20 gives a bottom of 680.
			annotation.Bounds = PdfRectangle.Create(bounds.Left, bounds.Top - size.Height, size);
			Invalidate();
		}
	}

	public PdfColor? GetFillColor()
	{
		return GetInteriorColor();
	}

	public void SetFillColor(PdfColor? color)
	{
		SetInteriorColor(color);
	}

	public double GetLineWidth()
	{
		return GetBorderWidth();
	}

	public void SetLineWidth(double width)
	{
		SetBorderWidth(width);
		// The width is stored and also applied to the existing border.
		UpdateBorderWidth(width);
	}

	private protected override void UpdateAppearance()
	{
		SoundIconKind kind = GetKind();
		PdfDocument document = OwnerDocument;
		if (kind != SoundIconKind.None && document != null)
		{
			Clear();
			AppearanceKind appearanceKind = AppearanceBuilder.GetAppearanceKind(kind);
			PdfColor color = GetFillColor() ?? PdfColors.White;
			PdfForm form = AppearanceBuilder.CreateForm(appearanceKind, document, color, PdfAppearanceTrigger.Normal, true);
			double lineWidth = GetLineWidth();
			// The form is adjusted only when the width differs from 1.
			if (lineWidth != 1d)
				form = AppearanceBuilder.AdjustForm(form, lineWidth, null, null);
			Set(form);
		}
	}
}
