using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations;

/// <summary>
/// Appearance of a note on the page. An icon associated with the annotation is displayed at its location.
/// </summary>
public sealed partial class PdfStickyNoteAppearance : PdfAppearance
{
	/// <summary>
	/// Appearance reads and writes the annotation's own dictionary, so both views share one
	/// underlying store.
	/// </summary>
	internal PdfStickyNoteAppearance(PdfStickyNoteAnnotation a) : base(a.GetDictionary())
	{
		bkvh = a;
	}

	/// <summary>
	/// Specifies the icon used to display the note on the page.
	/// </summary>
	/// <value>
	/// The icon used to display the note on the page.
	/// </value>
	/// <remarks>
	/// <note type="important">
	/// Setting the value to <see cref="PdfStickyNoteIcon.Null"/> will result in no appearance being drawn for the annotation.
	/// </note>
	/// </remarks>
	public PdfStickyNoteIcon Icon
	{
		get => bkvh.bkvd();
		set
		{
			// Skipping an unchanged icon avoids resizing the bounds and rebuilding the appearance
			// for nothing.
			if (value != Icon)
			{
				bkvh.SetIconName(value);

				// Update the appearance rectangle size.
				var bounds = bkvh.Bounds;
				var iconSize = AppearanceBuilder.trr(AppearanceBuilder.trp(value));
				// The top edge stays fixed: a 20-high icon at top 700 gets bottom 680, so the note
				// grows or shrinks downward.
				bkvh.Bounds = PdfRectangle.Create(bounds.Left, bounds.Top - iconSize.Height, iconSize);

				// Update appearance.
				bknz();
			}
		}
	}

	/// <summary>
	/// Specifies the color of the appearance background.
	/// </summary>
	/// <value>
	/// The background color of the appearance.
	/// A <see langword="null"/> value means that <see cref="PdfColors.White"/> is used when drawing.
	/// </value>
	public PdfColor? Color
	{
		get => bklb();
		set => bklc(value);
	}

	/// <summary>
	/// Specifies the opacity of an annotation when it is being displayed on the page.
	/// </summary>
	/// <value>
	/// The opacity of an annotation when it is being displayed on the page.
	/// </value>
	public double Opacity
	{
		get => bklh();
		set
		{
			// Both calls take the same value, so the two opacity settings stay in step.
			bkli(value);
			bklg(value);
		}
	}

	private protected override void CreateAppearance()
	{
		// With no icon or no owning document nothing is drawn, matching the Null icon rule.
		if (Icon is PdfStickyNoteIcon icon and not PdfStickyNoteIcon.Null && bqzk is PdfDocument document)
		{
			bkok();

			var isCustomIcon = AppearanceBuilder.trp(icon);
			var color = Color ?? PdfColors.White;
			PdfForm form = AppearanceBuilder.trs(isCustomIcon, document, color, PdfAppearanceTrigger.Normal, true);

			// Adapt the icon to the opacity settings.
			var opacity = Opacity;
			// Opacity 1 keeps the form as built; any other value wraps it.
			if (opacity != 1) form = AppearanceBuilder.trt(form, opacity);

			Set(form);

			form = AppearanceBuilder.trs(isCustomIcon, document, color, PdfAppearanceTrigger.Rollover, true);
			// The rollover form can be null, in which case only the normal appearance is set.
			if (form != null)
			{
				if (opacity != 1) form = AppearanceBuilder.trt(form, opacity);
				Set(PdfAppearanceTrigger.Rollover, null, form);
			}
		}
	}
}
