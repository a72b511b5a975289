/*
 * Builds and edits the appearance of a redaction annotation. Some properties read and write
 * entries on the owning annotation, such as overlay text, the repeat flag and the mark colors.
 * Others go through base-class settings for font, background and opacity. BuildAppearanceStreams
 * works out bounds from the annotation's quads, or from one derived quad. It then creates a normal
 * form that draws the redaction mark and a rollover form that fills the redacted area and lays out
 * the overlay text. The rollover form also serves the Down state and is stored as the annotation's
 * overlay. Overlay text is placed per quad, either at a fixed font size with wrapping and tiling
 * or scaled to fit when the font size is zero.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

public sealed class PdfRedactionAppearance : PdfAppearance
{
	/// <summary>
	/// The annotation whose dictionary this appearance wraps; entries specific to redaction are
	/// read from and written to it.
	/// </summary>
	private readonly PdfRedactionAnnotation annotation;

	internal PdfRedactionAppearance(PdfRedactionAnnotation redactionAnnotation)
		: base(redactionAnnotation.GetDictionary())
	{
		annotation = redactionAnnotation;
	}

	public PdfColor? RedactedAreaFillColor
	{
		get
		{
			return GetBackgroundColor();
		}
		set
		{
			// Only DeviceRGB colors are accepted. Null passes the check and clears the background
			// color.
			if (value.HasValue && value.GetValueOrDefault().Space.Family != PdfColorSpaceFamily.DeviceRGB)
			{
				throw new ArgumentException(PdfResourceStrings.ResolveString(1898164784));
			}
			SetBackgroundColor(value);
		}
	}

	public string OverlayText
	{
		get
		{
			var text = annotation.GetOverlayText();
			if (text != null)
			{
				return text.ToString();
			}
			return null;
		}
		set
		{
			// Storing overlay text first clears the annotation's border. Unlike the other setters,
			// this one does not call Invalidate.
			annotation.SetBorder(null);
			annotation.SetOverlayText(PdfString.FromText(value));
		}
	}

	public bool RepeatOverlayText
	{
		get
		{
			// A missing entry reads as false.
			return (annotation.GetRepeatOverlay() ?? PdfBoolean.False).Value;
		}
		set
		{
			// Invalidate runs only on an actual change, so assigning the current value keeps the
			// built streams.
			if (value != RepeatOverlayText)
			{
				annotation.SetRepeatOverlay(PdfBoolean.FromBoolOrNull(value));
				Invalidate();
			}
		}
	}

	public PdfColor FontColor
	{
		get
		{
			return GetFontSettings().GetColor();
		}
		set
		{
			// SetColor reports whether the color changed, and only then are the streams
			// invalidated.
			if (GetFontSettings().SetColor(value))
			{
				Invalidate();
			}
		}
	}

	public double FontSize
	{
		get
		{
			return GetFontSize();
		}
		set
		{
			SetFontSize(value);
		}
	}

	public PdfFontFace FontFace
	{
		get
		{
			return GetFontFace();
		}
		set
		{
			SetFontFace(value);
		}
	}

	public PdfTextAlignment TextAlignment
	{
		get
		{
			return GetTextAlignment();
		}
		set
		{
			SetTextAlignment(value);
		}
	}

	public PdfColor? RedactionMarkOutlineColor
	{
		get
		{
			return PdfColor.FromArray(annotation.GetOutlineColor());
		}
		set
		{
			PdfColor? newColor = value;
			PdfColor? currentColor = RedactionMarkOutlineColor;
			// Change test that handles null. For example, null to null or red to red writes
			// nothing, while null to red or red to null writes the entry and invalidates.
			if (newColor.HasValue != currentColor.HasValue || (newColor.HasValue && newColor.GetValueOrDefault() != currentColor.GetValueOrDefault()))
			{
				// A null value stores a null array, which reads back as no outline color.
				annotation.SetOutlineColor(value.HasValue ? value.GetValueOrDefault().ToArray() : null);
				Invalidate();
			}
		}
	}

	public PdfColor? RedactionMarkFillColor
	{
		get
		{
			return PdfColor.FromArray(annotation.GetInteriorColor());
		}
		set
		{
			PdfColor? newColor = value;
			PdfColor? currentColor = RedactionMarkFillColor;
			if (newColor.HasValue != currentColor.HasValue || (newColor.HasValue && newColor.GetValueOrDefault() != currentColor.GetValueOrDefault()))
			{
				annotation.SetInteriorColor(value.HasValue ? value.GetValueOrDefault().ToArray() : null);
				Invalidate();
			}
		}
	}

	public double RedactionMarkOpacity
	{
		get
		{
			return GetOpacity();
		}
		set
		{
			// The same value is written to both the general opacity and the fill opacity.
			SetOpacity(value);
			SetFillOpacity(value);
		}
	}

	private protected override void BuildAppearanceStreams()
	{
		// An outline widens every margin: the bounds grow by 1.5 units with an outline and 0.75
		// without one.
		var redactionMarkOutlineColor = RedactionMarkOutlineColor;
		bool hasValue = redactionMarkOutlineColor.HasValue;
		PdfCollection<PdfQuad> quads = annotation.Quads;
		PdfRect bounds;
		IList<PdfQuad> quads2;
		// With quads present, the annotation rectangle is reset to their joint bounds plus the
		// margin. For example, quad bounds spanning x 100 to 200 with an outline give an
		// annotation rectangle from 98.5 to 201.5.
		if (quads.Count > 0)
		{
			bounds = annotation.GetQuadBounds();
			BeginInit();
			var inflatedBounds = bounds;
			inflatedBounds.Inflate(hasValue ? 1.5 : 0.75);
			annotation.Bounds = (PdfRectangle)inflatedBounds;
			EndInit(false);
			quads2 = quads;
		}
		else
		{
			var array = new PdfQuad[1];
			// With no quads, a single quad is derived from the annotation itself, and its bounds
			// are returned through the out parameter.
			array[0] = annotation.GetQuad(false, hasValue, out bounds);
			quads2 = array;
		}
		var document = OwnerDocument;
		// Bounds are passed by value, so each form inflates them again by the same margin. Its
		// bounding box then matches the inflated annotation rectangle.
		Set(CreateNormalForm(document, bounds, hasValue, redactionMarkOutlineColor.GetValueOrDefault(), quads2));
		var pdfForm = CreateRolloverForm(document, bounds, hasValue, quads2);
		Set(PdfAppearanceTrigger.Rollover, default(PdfAppearanceState), pdfForm);
		Set(PdfAppearanceTrigger.Down, default(PdfAppearanceState), pdfForm);
		annotation.SetOverlay(pdfForm);
	}

	private PdfForm CreateNormalForm(PdfDocument document, PdfRect bounds, bool hasOutline, PdfColor outlineColor, IList<PdfQuad> quads)
	{
		bounds.Inflate(hasOutline ? 1.5 : 0.75);
		var pdfForm = new PdfForm(document, (PdfRectangle)bounds);
		// Translates page coordinates so the inflated box's lower-left corner maps to the form
		// origin, letting quads be drawn in page coordinates.
		pdfForm.Transform = PdfMatrix.CreateTranslation(-bounds.Left, -bounds.Bottom);
		var content = pdfForm.Content;
		content.BeginEdit();
		DrawRedactionMark(content, quads, hasOutline, outlineColor);
		content.EndEdit(false, false);
		return pdfForm;
	}

	private PdfForm CreateRolloverForm(PdfDocument document, PdfRect bounds, bool hasOutline, IList<PdfQuad> quads)
	{
		bounds.Inflate(hasOutline ? 1.5 : 0.75);
		var pdfForm = new PdfForm(document, (PdfRectangle)bounds);
		pdfForm.Transform = PdfMatrix.CreateTranslation(-bounds.Left, -bounds.Bottom);
		var content = pdfForm.Content;
		content.BeginEdit();
		DrawRedactedArea(content, quads);
		content.EndEdit(false, false);
		return pdfForm;
	}

	private void DrawRedactionMark(PdfContentGroup group, IList<PdfQuad> quads, bool hasOutline, PdfColor outlineColor)
	{
		var markFillColor = RedactionMarkFillColor;
		bool hasFill = markFillColor.HasValue;
		// Nothing is drawn when the mark has neither an outline color nor a fill color.
		if (hasOutline || hasFill)
		{
			var pdfPathContent = group.CreateStrokedPath(quads, PathPaintMode.None);
			if (hasOutline)
			{
				pdfPathContent.SetStrokeEnabled(true);
				pdfPathContent.SetFillColor(outlineColor);
				pdfPathContent.SetLineWidth(1.5);
			}
			if (hasFill)
			{
				pdfPathContent.SetVisible(true);
				pdfPathContent.SetStrokeColor(markFillColor.GetValueOrDefault());
				pdfPathContent.SetStrokeOpacity(RedactionMarkOpacity);
			}
		}
	}

	private void DrawRedactedArea(PdfContent content, IList<PdfQuad> quads)
	{
		var redactedAreaFillColor = RedactedAreaFillColor;
		if (redactedAreaFillColor.HasValue)
		{
			content.CreateStrokedPath(quads, PathPaintMode.Fill).SetStrokeColor(redactedAreaFillColor.GetValueOrDefault());
		}
		DrawOverlayText((PdfContentGroup)content, quads);
	}

	private void DrawOverlayText(PdfContentGroup group, IList<PdfQuad> quads)
	{
		var overlayText = OverlayText;
		if (!string.IsNullOrEmpty(overlayText))
		{
			// The text is laid out once with the font settings to measure one copy. The formatted
			// text is disposed in the finally block even if drawing throws.
			var pdfFormattedText = new PdfFormattedText();
			try
			{
				GetFontSettings().ApplyTo(pdfFormattedText);
				pdfFormattedText.Color = FontColor;
				pdfFormattedText.Append(overlayText);
				var maxTextWidth = pdfFormattedText.Width;
				var height = pdfFormattedText.Height;
				// Horizontal step between repeated copies: one text width plus the width of a
				// space from the first line run.
				var space = maxTextWidth + pdfFormattedText.EnsureLineRuns().GetRun(0).GetSpaceWidth();
				// A font size of 0 means the text is scaled to fit each quad.
				var autoSize = FontSize == 0.0;
				var repeatOverlayText = RepeatOverlayText;
				var textAlignment = TextAlignment;
				// Without repeat, the text goes only into the first quad. BuildAppearanceStreams
				// always supplies at least one quad.
				if (!repeatOverlayText)
				{
					DrawOverlayText(group, quads[0], pdfFormattedText, maxTextWidth, height, space, overlayText, autoSize, repeatOverlayText, textAlignment);
				}
				else
				{
					var index = 0;
					var count = quads.Count;
					while (index < count)
					{
						DrawOverlayText(group, quads[index], pdfFormattedText, maxTextWidth, height, space, overlayText, autoSize, repeatOverlayText, textAlignment);
						index++;
					}
				}
			}
			finally
			{
				pdfFormattedText.Dispose();
			}
		}
	}

	private static void DrawOverlayText(PdfContentGroup group, PdfQuad quad, PdfFormattedText formattedText, double textWidth, double textHeight, double repeatWidth, string text, bool autoSize, bool repeat, PdfTextAlignment alignment)
	{
		// Each quad gets its own nested group clipped to the quad, so text that overflows is cut
		// at the quad's edge.
		group = group.Elements.AddNestedGroup();
		group.CreateStrokedQuadPath(quad, PathPaintMode.Clip);
		var pdfRect = quad.ToRect();
		int rows;
		int columns;
		if (autoSize)
		{
			// ScaleToFit may replace the group with a scaled child and rewrite the rectangle in
			// that child's coordinates.
			ScaleToFit(repeatWidth, textHeight, repeat, ref group, ref pdfRect, out columns, out rows);
		}
		else if (textWidth > pdfRect.width)
		{
			columns = 1;
			if (formattedText.MaxTextWidth != pdfRect.width)
			{
				formattedText.MaxTextWidth = pdfRect.width;
			}
			if (repeat)
			{
				formattedText.Clear().Append(text);
			}
			textWidth = formattedText.Width;
			textHeight = formattedText.Height;
			rows = (repeat ? Math.Max((int)(pdfRect.height / textHeight), 1) : 1);
		}
		else
		{
			if (formattedText.MaxTextWidth != 0.0)
			{
				formattedText.MaxTextWidth = 0.0;
			}
			if (repeat)
			{
				// Rebuilds the text to a single copy, since a previous quad may have left several
				// copies appended.
				formattedText.Clear().Append(text);
			}
			if (repeat)
			{
				// For example, a 100 by 30 rectangle with repeatWidth 40 and textHeight 12 gives 2
				// columns and 2 rows.
				columns = Math.Max((int)(pdfRect.width / repeatWidth), 1);
				rows = Math.Max((int)(pdfRect.height / textHeight), 1);
			}
			else
			{
				columns = 1;
				rows = 1;
			}
		}
		// Several columns are drawn as one line made of that many copies, so the width is measured
		// again for alignment.
		if (columns != 1)
		{
			formattedText.MaxTextWidth = 0.0;
			formattedText.Clear();
			for (var column = 0; column < columns; column++)
			{
				formattedText.Append(text);
			}
			textWidth = formattedText.Width;
		}
		else if (repeat && autoSize)
		{
			formattedText.Clear().Append(text);
		}
		var x = GetTextX(alignment, pdfRect, textWidth);
		// Rows are placed from the top of the rectangle downward, each moving y down by one line
		// height.
		var y = pdfRect.bottom + pdfRect.height;
		var runs = formattedText.EnsureLineRuns();
		for (var row = 0; row < rows; row++)
		{
			// With a single line run the whole text is drawn at once. Wrapped text is drawn line
			// by line, and each line is aligned by its own width.
			if (runs.GetRunCount() == 1)
			{
				y -= textHeight;
				group.DrawText(formattedText, new PdfPoint(x, y));
				continue;
			}
			for (var lineIndex = 0; lineIndex < runs.GetRunCount(); lineIndex++)
			{
				var pdfFormattedTextLine = new PdfFormattedTextLine(runs.GetRun(lineIndex));
				y -= pdfFormattedTextLine.Height;
				var lineX = GetTextX(alignment, pdfRect, pdfFormattedTextLine.Width);
				group.DrawText(pdfFormattedTextLine, new PdfPoint(lineX, y));
			}
		}
	}

	/// <summary>
	/// Uses the smaller of the two scale factors so one copy fits the rectangle. When repeating, it
	/// fills the other direction with whole copies. For example, a 200 by 20 rectangle and 50 by 10
	/// text give scales 4 and 2, so the scale is 2 and there are 2 columns. A 100 by 30 rectangle
	/// gives scales 2 and 3, so the scale is 2 and there is 1 row.
	/// </summary>
	private static void ScaleToFit(double textWidth, double textHeight, bool repeat, ref PdfContentGroup group, ref PdfRect rect, out int columns, out int rows)
	{
		var horizontalScale = rect.width / textWidth;
		var verticalScale = rect.height / textHeight;
		double scale;
		if (horizontalScale < verticalScale)
		{
			scale = horizontalScale;
			columns = 1;
			rows = (repeat ? Math.Max((int)(rect.height / (scale * textHeight)), 1) : 1);
		}
		else if (verticalScale < horizontalScale)
		{
			scale = verticalScale;
			columns = (repeat ? Math.Max((int)(rect.width / (scale * textWidth)), 1) : 1);
			rows = 1;
		}
		else
		{
			scale = horizontalScale;
			columns = 1;
			rows = 1;
		}

		// A scale of 1 needs no transform. A scale of 0 is left untransformed to avoid dividing
		// the width by zero.
		if (scale != 1.0)
		{
			if (scale != 0.0)
			{
				group = group.Elements.AddNestedGroup();
				// The matrix scales the text and moves its origin so the block of rows ends at the
				// rectangle's top edge. The rectangle is then rewritten in the scaled coordinates:
				// origin zero, width divided by the scale, and height equal to the rows' total
				// height.
				group.TransformMatrix = new PdfMatrix(scale, 0.0, 0.0, scale, rect.left, rect.bottom + rect.height - scale * textHeight * rows);
				rect.left = 0.0;
				rect.bottom = 0.0;
				rect.width /= scale;
				rect.height = textHeight * rows;
			}
		}
	}

	private static double GetTextX(PdfTextAlignment alignment, in PdfRect rect, double width)
	{
		// Right alignment puts the text's right edge on the rectangle's right edge. Center splits
		// the slack, so a rectangle at left 10 with width 100 and text width 40 gives x = 40. Any
		// other alignment starts at the left edge.
		return alignment switch
		{
			PdfTextAlignment.Right => rect.left + rect.width - width, 
			PdfTextAlignment.Center => rect.left + (rect.width - width) / 2.0, 
			_ => rect.left, 
		};
	}
}
