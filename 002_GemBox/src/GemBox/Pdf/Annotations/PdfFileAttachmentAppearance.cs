using System;
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations;

/// <summary>Represents a file attachment annotation appearance.</summary>
/// <seealso cref="PdfFileAttachmentAnnotation.Appearance" />
public sealed class PdfFileAttachmentAppearance : PdfAppearance
{
	/// <summary>
	/// The annotation owns the dictionary this appearance writes to, and it also holds the icon and
	/// bounds.
	/// </summary>
	private readonly PdfFileAttachmentAnnotation annotation;

	internal PdfFileAttachmentAppearance(PdfFileAttachmentAnnotation annotation) : base(annotation.GetDictionary())
	{
		this.annotation = annotation;
	}

	/// <summary>Gets or sets the icon representing the file attachment annotation.</summary>
	/// <value>A <see cref="PdfFileAttachmentIcon" /> value that indicates the icon used to represent the file attachment annotation.</value>
	public PdfFileAttachmentIcon Icon
	{
		get => annotation.GetIcon();
		set
		{
			if (value != Icon)
			{
				// Changing the icon also resizes the bounds to that icon's fixed size. The
				// top-left corner stays put. For example, a top of 700 and an icon height of 20
				// give a bottom of 680.
				annotation.SetIcon(value);

				var bounds = annotation.Bounds;
				var size = AppearanceBuilder.GetSize(AppearanceBuilder.GetAppearanceKind(value));

				annotation.Bounds = PdfRectangle.Create(bounds.Left, bounds.Top - size.Height, size);

				Invalidate();
			}
		}
	}

	/// <summary>Gets or sets the pen color used to draw the file attachment annotation.</summary>
	/// <value>A <see cref="PdfColor" /> value that indicates the pen color, or <see langword="null" /> for the default color.
	/// The default color is <see cref="PdfColors.White" />.</value>
	/// <seealso cref="Opacity" />
	public PdfColor? Color
	{
		get => GetColor();
		set => SetColor(value);
	}

	/// <summary>Gets or sets the opacity of the file attachment annotation.</summary>
	/// <value>A <see cref="System.Double" /> value that indicates the opacity, in fraction from <c>0.0</c> to <c>1.0</c>.
	/// The default value is <c>1.0</c>.</value>
	/// <seealso cref="Color" />
	public double Opacity
	{
		get => GetOpacity();
		set
		{
			SetOpacity(value);
			SetExtGState(value);
		}
	}

	private protected override void UpdateAppearance()
	{
		var icon = Icon;
		var document = this.Document;
		// Nothing is drawn for the None icon, or while the annotation is not attached to a
		// document.
		if (icon != PdfFileAttachmentIcon.None && document != null)
		{
			SetStandardFont();

			var kind = AppearanceBuilder.GetAppearanceKind(icon);
			var form = AppearanceBuilder.CreateForm(kind, document, Color ?? PdfColors.White,
				PdfAppearanceTrigger.Normal, true);

			var opacity = Opacity;
			// Only opacities other than 1 wrap the form, so fully opaque icons are stored
			// unwrapped.
			if (opacity != 1)
				form = AppearanceBuilder.ApplyOpacity(form, opacity, null, null);

			Set(form);
		}
	}
}
