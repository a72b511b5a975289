/*
 * Holds the drawing settings of a free-text annotation and rebuilds its normal appearance as a
 * form in UpdateCore. The text comes either from the annotation's formattedText field, set by
 * SetContent, or from Content split into lines. With FontSize 0 the text is scaled down to fit;
 * otherwise the box grows according to the intent and is written back through the RD-based content
 * bounds. The form then gets an optional filled or bordered background, an optional callout
 * polyline for TextCallout, and the text, and is stored as the Normal appearance.
 */
using System;
using GemBox.Drawing;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

using Math = System.Math;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
using DebuggerDisplayAttribute = System.Diagnostics.DebuggerDisplayAttribute;

[DebuggerDisplay("{" + nameof(Text) + "}")]
internal sealed class PdfFreeTextAppearance : PdfAppearance
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfFreeTextAnnotation annotation;

	internal PdfFreeTextAppearance(PdfFreeTextAnnotation annotation)
		: base(annotation.Dictionary)
	{
		this.annotation = annotation;
	}

	internal PdfLineEndStyle CalloutLineEnding
	{
		// A missing LE entry reads as None, and setting None removes the entry.
		get => PdfEnum.GetEnum<PdfLineEndStyle>(this.annotation.LEEntry) ?? PdfLineEndStyle.None;
		set
		{
			if (value != this.CalloutLineEnding)
			{
				this.annotation.LEEntry = value != PdfLineEndStyle.None ? PdfEnum.GetName(value) : null;

				this.OnChanged();
			}
		}
	}

	public double BorderWidth
	{
		get => this.BorderWidthCore;
		set => this.BorderWidthCore = value;
	}

	public PdfBorderStyle BorderStyle
	{
		get => this.BorderStyleCore;
		set => this.BorderStyleCore = value;
	}

	public PdfLineDashPattern BorderDashPattern
	{
		get => this.BorderDashPatternCore;
		set => this.BorderDashPatternCore = value;
	}

	public PdfColor BorderColor
	{
		// BorderColor and FontColor both use FontColorCore, so setting one also changes the other.
		get => this.FontColorCore;
		set => this.FontColorCore = value;
	}

	public double Opacity
	{
		get => this.StrokeOpacityCore;
		set
		{
			this.StrokeOpacityCore = value;
			this.FillOpacityCore = value;

			// The text's opacity follows as well; a change is signalled here only when SetOpacity
			// returns true.
			if (this.Text.SetOpacity(value))
				this.OnChanged();
		}
	}

	public PdfColor? FillColor
	{
		get => this.ColorCore;
		set => this.ColorCore = value;
	}

	public PdfColor FontColor
	{
		get => this.FontColorCore;
		set => this.FontColorCore = value;
	}

	public double FontSize
	{
		get => this.FontSizeCore;
		set => this.FontSizeCore = value;
	}

	public PdfFontFace FontFace
	{
		get => this.FontFaceCore;
		set => this.FontFaceCore = value;
	}

	public PdfTextAlignment TextAlignment
	{
		get => this.TextAlignmentCore;
		set => this.TextAlignmentCore = value;
	}

	private protected override void UpdateCore()
	{
		// A formattedText owned by the annotation is only borrowed; text built here from Content
		// is disposed in the finally block.
		var formattedText = this.annotation.formattedText;

		try
		{
			if (formattedText == null)
			{
				var annotationContent = this.annotation.Content;
				if (!String.IsNullOrEmpty(annotationContent))
				{
					formattedText = new PdfFormattedText();

					// Initialize properties.
					this.Text.InitializeFormattedText(formattedText);

					// Overwrite initialized value.
					formattedText.TextAlignment = this.TextAlignment;

					// Append text for each line.
					var lines = UnicodeUtility.NewLineRegex.Split(annotationContent);

					// Line breaks become AppendLine calls between the pieces, so content with two
					// lines gives Append, AppendLine, Append; which separators count is decided by
					// NewLineRegex.
					formattedText.Append(lines[0]);
					for (var i = 1; i < lines.Length; i++)
					{
						formattedText.AppendLine();
						formattedText.Append(lines[i]);
					}
				}
			}

			var contentBounds = this.GetContentBounds(PdfFreeTextAnnotation.RDEntryInfo, true);
			var borderWidth = this.BorderWidth;
			var borderColor = this.BorderColor;
			var hasBorder = borderWidth > 0;

			var intent = this.annotation.Intent;

			double fontSizeMultiplier = 1;

			var textContentBounds = contentBounds;
			if (formattedText != null)
			{
				// Text is kept clear of the border by deflating its box with twice the border
				// width; the same amount is added back below when the box has to grow.
				if (hasBorder)
					textContentBounds.Inflate(-2 * borderWidth);

				// A font size of 0 means auto-fit. The multiplier is the smaller of the width and
				// height ratios, capped at 1, so text only shrinks. For example, a 100x40 box with
				// 200x20 text gives min(0.5, 2, 1) = 0.5. A zero text dimension counts as ratio 1.
				if (this.FontSize == 0)
				{
					// Update font size.
					fontSizeMultiplier = Math.Min(
						Math.Min(
							formattedText.Width != 0 ? textContentBounds.Width / formattedText.Width : 1,
							formattedText.Height != 0 ? textContentBounds.Height / formattedText.Height : 1
						),
						1
					);
				}
				else
				{
					// Update content bounds.
					var intentInvalid = false;
					// With a fixed size, TextBox wraps to the box width and only grows the height.
					// TextCallout wraps and sets the height to exactly the text height, so the box
					// may shrink. TextComment never wraps but grows width and height as needed.
					// Other intents leave the box unchanged.
					switch (intent)
					{
						case PdfMarkupAnnotationIntent.TextBox:
							formattedText.MaxTextWidth = textContentBounds.Width;
							if (formattedText.Height > textContentBounds.Height)
							{
								textContentBounds.height = formattedText.Height;
								intentInvalid = true;
							}
							break;
						case PdfMarkupAnnotationIntent.TextCallout:
							formattedText.MaxTextWidth = textContentBounds.Width;
							if (formattedText.Height != textContentBounds.Height)
							{
								textContentBounds.height = formattedText.Height;
								intentInvalid = true;
							}
							break;
						case PdfMarkupAnnotationIntent.TextComment:
							if (formattedText.Height > textContentBounds.Height)
							{
								textContentBounds.height = formattedText.Height;
								intentInvalid = true;
							}
							if (formattedText.Width > textContentBounds.Width)
							{
								textContentBounds.width = formattedText.Width;
								intentInvalid = true;
							}
							break;
					}

					if (intentInvalid)
					{
						// The resized text box, plus the border allowance, becomes the new content
						// size written through RD.
						contentBounds = textContentBounds;
						if (hasBorder)
							contentBounds.Inflate(2 * borderWidth);

						this.BeginInit();
						this.SetContentBounds(PdfFreeTextAnnotation.RDEntryInfo, new PdfSize(contentBounds.Width, contentBounds.Height));

						// Avoid recursive changes while calculating the formatted text bounds.
						this.EndInit(false);
					}
				}
			}

			var bounds = this.annotation.Bounds;
			// The form is sized to the annotation bounds, so drawing coordinates are relative to
			// the bounds' lower-left corner.
			var form = new PdfForm(this.Document, bounds.Size);
			var content = form.Content;

			content.BeginEdit();

			// Write fill color.
			var fillColor = this.FillColor;
			var hasFill = fillColor != null;

			if (hasFill || hasBorder)
			{
				var backgroundPath = content.Elements.AddPath();
				var backgroundRect = contentBounds;
				// A PDF stroke is centred on its path, so pulling the rectangle in by half the
				// border width keeps the whole stroke inside the content bounds.
				if (hasBorder)
					backgroundRect.Inflate(-borderWidth / 2);
				backgroundPath.AddRectangle(new PdfPoint(backgroundRect.Left, backgroundRect.Bottom), new PdfSize(backgroundRect.Width, backgroundRect.Height));

				var opacity = this.Opacity;

				if (hasFill)
				{
					backgroundPath.FillIsApplied = true;
					backgroundPath.FillColor = fillColor!.Value;
					backgroundPath.FillOpacity = opacity;
				}

				if (hasBorder)
				{
					backgroundPath.StrokeIsApplied = true;
					backgroundPath.StrokeWidth = borderWidth;
					backgroundPath.StrokeColor = borderColor;
					if (this.BorderStyle == PdfBorderStyle.Dashed)
						backgroundPath.StrokeDashPattern = this.BorderDashPattern;
					backgroundPath.StrokeOpacity = opacity;
				}
			}

			// Write callout line.
			if (intent == PdfMarkupAnnotationIntent.TextCallout)
			{
				var calloutLine = this.annotation.CalloutLine;
				if (calloutLine.Count > 0)
				{
					// Callout points are stored in page coordinates and are shifted by the bounds'
					// lower-left corner into form space; a point (150, 220) with bounds starting
					// at (100, 200) is drawn at (50, 20).
					var start = new PdfPoint(bounds.Left, bounds.Bottom);
					var calloutLinePath = content.Elements.AddPath();

					var p1 = calloutLine[0];
					calloutLinePath.BeginSubpath(new PdfPoint(p1.X - start.X, p1.Y - start.Y));

					for (int i = 1, count = calloutLine.Count; i < count; i++)
					{
						var p2 = calloutLine[i];
						calloutLinePath.LineTo(new PdfPoint(p2.X - start.X, p2.Y - start.Y));
					}

					calloutLinePath.StrokeIsApplied = true;
					calloutLinePath.StrokeOpacity = this.Opacity;
					if (hasBorder)
					{
						calloutLinePath.StrokeWidth = borderWidth;
						calloutLinePath.StrokeColor = borderColor;
						if (this.BorderStyle == PdfBorderStyle.Dashed)
							calloutLinePath.StrokeDashPattern = this.BorderDashPattern;
					}
					else
					{
						// Without a border the callout is still stroked, using width 0, which PDF
						// renders as the thinnest line, in black.
						calloutLinePath.StrokeWidth = 0;
						calloutLinePath.StrokeColor = PdfColors.Black;
					}
				}
			}

			if (formattedText != null)
			{
				// Calculate starting point.
				var textAlignment = formattedText.TextAlignment;
				var x = textContentBounds.Left;
				// The origin is placed so that the scaled text ends at the top of the text box;
				// with Top 100, text height 30 and multiplier 0.5, y is 85.
				var y = textContentBounds.Top - fontSizeMultiplier * formattedText.Height;

				// Right and centre alignment move the origin to the box's right edge or middle
				// only when MaxTextWidth is 0; with a wrap width set, the origin stays at the left
				// edge.
				if (textAlignment != PdfTextAlignment.Left && formattedText.MaxTextWidth == 0)
				{
					switch (textAlignment)
					{
						case PdfTextAlignment.Right:
							x += textContentBounds.Width;
							break;
						case PdfTextAlignment.Center:
							x += textContentBounds.Width / 2;
							break;
					}
				}

				// The matrix scales uniformly by the fit multiplier and translates to the computed
				// origin.
				content.DrawText(formattedText, new PdfMatrix(fontSizeMultiplier, 0, 0, fontSizeMultiplier, x, y));
			}

			content.EndEdit(false);

			// Stored as the Normal appearance with no state name, replacing the earlier form.
			this.Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Empty, form);
		}
		finally
		{
			// Disposes only text built during this call; the object passed through SetContent
			// belongs to the caller.
			if (formattedText != this.annotation.formattedText)
				formattedText?.Dispose();
		}
	}
}
