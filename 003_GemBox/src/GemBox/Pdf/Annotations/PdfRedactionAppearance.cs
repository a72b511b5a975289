/*
 * Builds the appearance streams of a redaction annotation from its quads: a normal appearance that
 * draws the redaction mark (the outline and fill of each quad), and a second form that paints the
 * redacted area and its overlay text. That second form is used for rollover and down and is also
 * stored as the RO entry. Property setters write annotation dictionary entries or base appearance
 * state, and most of them call OnChanged only when the value actually changes. UpdateCore reads
 * those values back and builds both forms. Each form is drawn in one of two styles chosen by
 * UseAdobeBehavior, and overlay text is fitted to each quad by wrapping, scaling or repeating it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfRedactionAppearance : PdfAppearance
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal const double RedactionMarkOutlineWidth = 1.5;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly bool UseAdobeBehavior;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly bool ClipOverlayText;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfRedactionAnnotation annotation;

		internal PdfRedactionAppearance(PdfRedactionAnnotation annotation)
			: base(annotation.Dictionary)
		{
			this.annotation = annotation;
		}

		public PdfColor? RedactedAreaFillColor
		{
			get => InteriorColorCore;
			set
			{
				// Null clears the color, and any non-null color must be in DeviceRGB.
				if (value != null && value.GetValueOrDefault().Space.Family != PdfColorSpaceFamily.DeviceRGB)
					throw new ArgumentException("Color's space is not PdfColorSpace.DeviceRGB.");

				InteriorColorCore = value;
			}
		}

		public string OverlayText
		{
			get => annotation.OverlayTextEntry?.ToString();
			set
			{
				// Setting the text also drops the ADBE_OverlayCode entry, so the overlay text
				// entry is the only one left.
				annotation.ADBE_OverlayCodeEntry = null;
				annotation.OverlayTextEntry = PdfString.CreateOrNull(value);
			}
		}

		public bool RepeatOverlayText
		{
			// A missing Repeat entry reads as false.
			get => (annotation.RepeatEntry ?? PdfBoolean.False).Value;
			set
			{
				if (value != RepeatOverlayText)
				{
					// False is stored by removing the entry rather than by writing false.
					annotation.RepeatEntry = PdfBoolean.CreateTrueOrNull(value);
					OnChanged();
				}
			}
		}

		public PdfColor FontColor
		{
			get => Text.TextStrokeColor;
			set
			{
				if (Text.SetTextStrokeColor(value))
					OnChanged();
			}
		}

		/// <summary>
		/// A value of 0 makes DrawOverlayText scale the overlay text to fit each quad instead of
		/// wrapping it.
		/// </summary>
		public double FontSize
		{
			get => FontSizeCore;
			set => FontSizeCore = value;
		}

		public PdfFontFace FontFace
		{
			get => FontFaceCore;
			set => FontFaceCore = value;
		}

		public PdfTextAlignment TextAlignment
		{
			get => TextAlignmentCore;
			set => TextAlignmentCore = value;
		}

		public PdfColor? RedactionMarkOutlineColor
		{
			get => PdfColor.FromArray(annotation.OCEntry);
			set
			{
				// A null color means the mark has no outline; UpdateCore derives
				// redactionMarkHasOutline from this.
				if (value != RedactionMarkOutlineColor)
				{
					annotation.OCEntry = value?.ToArray();
					OnChanged();
				}
			}
		}

		public PdfColor? RedactionMarkFillColor
		{
			get => PdfColor.FromArray(annotation.AFCEntry);
			set
			{
				if (value != RedactionMarkFillColor)
				{
					annotation.AFCEntry = value?.ToArray();
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Sets stroke and fill opacity together, and the getter returns the stroke opacity.
		/// </summary>
		public double RedactionMarkOpacity { get => StrokeOpacityCore; set { StrokeOpacityCore = value; FillOpacityCore = value; } }

		private protected override void UpdateCore()
		{
			var redactionMarkOutlineColor = RedactionMarkOutlineColor;
			var redactionMarkHasOutline = redactionMarkOutlineColor != null;
			PdfRect bounds;

			IList<PdfQuad> quads;
			var quadsList = annotation.Quads;
			// Without quads, the annotation rectangle yields one quad and the bounds. With quads,
			// their combined bounds are grown like the forms' boxes and become the rectangle.
			// Either way quads is never empty below, so DrawOverlayText can read quads[0].
			if (quadsList.Count <= 0)
			{
				quads = new[] { annotation.GetBoundsQuad(UseAdobeBehavior, redactionMarkHasOutline, out bounds) };
			}
			else
			{
				bounds = annotation.QuadsBounds;

				BeginInit();
				var boundsToSet = bounds;
				boundsToSet.Inflate(redactionMarkHasOutline ? RedactionMarkOutlineWidth : 0.75);
				annotation.Bounds = (PdfRectangle) boundsToSet;
				EndInit(false);

				quads = quadsList;
			}

			var document = Document;
			// The mark becomes the normal appearance. When there is no outline, GetValueOrDefault
			// passes a default color, which the draw methods ignore because the outline flag is
			// false.
			Set(CreateRedactionMarkAppearance(document, bounds, redactionMarkHasOutline, redactionMarkOutlineColor.GetValueOrDefault(), quads));

			// One redacted-area form serves as both the rollover and the down appearance and is
			// also stored in the RO entry.
			var form = CreateRedactedAreaAppearance(document, bounds, redactionMarkHasOutline, quads);
			Set(PdfAppearanceTrigger.Rollover, default, form);
			Set(PdfAppearanceTrigger.Down, default, form);
			annotation.ROEntry = form;
		}

		private PdfForm CreateRedactionMarkAppearance(PdfDocument document, PdfRect bounds,
			bool redactionMarkHasOutline, PdfColor redactionMarkOutlineColor, IList<PdfQuad> quads)
		{
			// Bounds is a struct copy, so inflating it does not change the caller's value.
			// Example: bounds at left 100, bottom 200 with an outline grow to left 98.5, bottom
			// 198.5. The translation (-98.5, -198.5) then moves that corner to (0, 0), so quads
			// can stay in page coordinates.
			bounds.Inflate(redactionMarkHasOutline ? RedactionMarkOutlineWidth : 0.75);

			var form = new PdfForm(document, (PdfRectangle) bounds)
				{ Transform = PdfMatrix.CreateTranslation(-bounds.Left, -bounds.Bottom) };

			var contentGroup = form.Content;
			contentGroup.BeginEdit();

			if (UseAdobeBehavior)
			{
				DrawRedactionMarkAppearanceAdobe(contentGroup, quads, redactionMarkHasOutline, redactionMarkOutlineColor);
			}
			else
			{
				DrawRedactionMarkAppearance(contentGroup, quads, redactionMarkHasOutline, redactionMarkOutlineColor);
			}

			contentGroup.EndEdit(false);

			return form;
		}

		private PdfForm CreateRedactedAreaAppearance(PdfDocument document,
			PdfRect bounds, bool redactionMarkHasOutline, IList<PdfQuad> quads)
		{
			// The Adobe style grows the box by a fixed 0.5; otherwise the box matches the mark
			// form's box.
			if (UseAdobeBehavior)
				bounds.Inflate(0.5);
			else
				bounds.Inflate(redactionMarkHasOutline ? RedactionMarkOutlineWidth : 0.75);

			var form = new PdfForm(document, (PdfRectangle) bounds)
				{ Transform = PdfMatrix.CreateTranslation(-bounds.Left, -bounds.Bottom) };

			var contentGroup = form.Content;
			contentGroup.BeginEdit();

			if (UseAdobeBehavior)
			{
				DrawRedactedAreaAppearanceAdobe(contentGroup, quads);
			}
			else
			{
				DrawRedactedAreaAppearance(contentGroup, quads);
			}

			contentGroup.EndEdit(false);

			return form;
		}

		/// <summary>
		/// Draws each quad as two separate paths. The first is the closed outer polyline, stroked
		/// with square caps when an outline color exists. The second is the same quad shrunk by
		/// 0.75, half the stroke width, and filled, so the fill sits inside the stroke. Without a
		/// fill color, the inner path is added unfilled.
		/// </summary>
		private void DrawRedactionMarkAppearanceAdobe(PdfContentGroup contentGroup,
			IList<PdfQuad> quads, bool redactionMarkHasOutline, PdfColor redactionMarkOutlineColor)
		{
			var contentElements = contentGroup.Elements;

			bool hasFill;
			PdfColor fillColor;
			double fillOpacity;
			var redactionMarkFillColor = RedactionMarkFillColor;
			if (redactionMarkFillColor != null)
			{
				hasFill = true;

				fillColor = redactionMarkFillColor.GetValueOrDefault();
				fillOpacity = RedactionMarkOpacity;
			}
			else
			{
				hasFill = false;

				fillColor = default;
				fillOpacity = 1;
			}

			for (int k = 0, count = quads.Count; k < count; k++)
			{
				var quad = quads[k];
				var path = contentElements.AddPath(
					new List<PdfSubpath>
					{
						new PdfSubpath(quad.Point0, false,
							quad.Point1, quad.Point2, quad.Point3, quad.Point0)
					},
					PdfRenderingModes.None);

				if (redactionMarkHasOutline)
				{
					path.StrokeIsApplied = true;
					path.StrokeColor = redactionMarkOutlineColor;
					path.StrokeWidth = RedactionMarkOutlineWidth;
					path.StrokeLineCap = PdfLineCap.Square;
				}

				quad.InflateSimple(-0.75);

				path = contentElements.AddPath(
					new List<PdfSubpath>
					{
						new PdfSubpath(quad.Point0, false,
							quad.Point1, quad.Point2, quad.Point3, quad.Point0)
					},
					PdfRenderingModes.None);

				if (hasFill)
				{
					path.FillIsApplied = true;
					path.FillColor = fillColor;
					path.FillOpacity = fillOpacity;
				}
			}
		}

		/// <summary>
		/// Puts every quad into one path of closed subpaths, which is stroked and filled together.
		/// When neither an outline nor a fill color exists, nothing is drawn.
		/// </summary>
		private void DrawRedactionMarkAppearance(PdfContentGroup contentGroup, IList<PdfQuad> quads,
			bool redactionMarkHasOutline, PdfColor redactionMarkOutlineColor)
		{
			var redactionMarkFillColor = RedactionMarkFillColor;
			var hasFill = redactionMarkFillColor != null;

			if (redactionMarkHasOutline | hasFill)
			{
				var subpaths = new List<PdfSubpath>();
				for (int k = 0, count = quads.Count; k < count; k++)
				{
					var quad = quads[k];
					subpaths.Add(new PdfSubpath(quad.Point0,
						true, quad.Point1, quad.Point2, quad.Point3));
				}

				var path = contentGroup.Elements.AddPath(subpaths, PdfRenderingModes.None);

				if (redactionMarkHasOutline)
				{
					path.StrokeIsApplied = true;
					path.StrokeColor = redactionMarkOutlineColor;
					path.StrokeWidth = RedactionMarkOutlineWidth;
				}

				if (hasFill)
				{
					path.FillIsApplied = true;
					path.FillColor = redactionMarkFillColor.GetValueOrDefault();
					path.FillOpacity = RedactionMarkOpacity;
				}
			}
		}

		/// <summary>
		/// Fills each quad as its own path, in white when no area color is set, and then adds the
		/// overlay text.
		/// </summary>
		private void DrawRedactedAreaAppearanceAdobe(PdfContentGroup contentGroup, IList<PdfQuad> quads)
		{
			var contentElements = contentGroup.Elements;
			var fillColor = RedactedAreaFillColor ?? PdfColors.White;

			foreach (var quad in quads)
			{
				contentElements.AddPath(
					new List<PdfSubpath>
					{
						new PdfSubpath(quad.Point0, false,
							quad.Point1, quad.Point2, quad.Point3, quad.Point0)
					}, 
					PdfRenderingModes.Fill)
					.FillColor = fillColor;
			}

			DrawOverlayText(contentGroup, quads);
		}

		/// <summary>
		/// Adds one fill path of closed subpaths covering all quads. Without an area color, fill is
		/// switched off, so the white assigned as FillColor is not applied.
		/// </summary>
		private void DrawRedactedAreaAppearance(PdfContent contentGroup, IList<PdfQuad> quads)
		{
			var path = contentGroup.Elements.AddPath((PdfContentElement) null);
			path.renderingModes = PdfRenderingModes.Fill;

			int k, count;
			var subpaths = path.Subpaths;
			for (k = 0, count = quads.Count; k < count; k++)
			{
				var quad = quads[k];
				subpaths.Add(
					new PdfSubpath(quad.Point0,
						true, quad.Point1, quad.Point2, quad.Point3));
			}

			path.FillIsApplied = RedactedAreaFillColor != null;
			path.FillColor = RedactedAreaFillColor ?? PdfColors.White;

			DrawOverlayText(contentGroup, quads);
		}

		/// <summary>
		/// Prepares one formatted text from the text settings and reuses it for every quad. With
		/// Repeat set it is drawn in each quad; otherwise it is drawn only in the first quad. Null
		/// or empty text draws nothing.
		/// </summary>
		private void DrawOverlayText(PdfContentGroup contentGroup, IList<PdfQuad> quads)
		{
			var overlayText = OverlayText;
			if (!string.IsNullOrEmpty(overlayText))
			{
				using var formattedText = new PdfFormattedText();
				Text.InitializeFormattedText(formattedText);

				formattedText.Color = FontColor;
				formattedText.Append(overlayText);

				var textWidth = formattedText.Width;
				var textHeight = formattedText.Height;
				// The width including trailing whitespace spaces repeated copies apart, while the
				// width without it is used for alignment.
				var textWidthIncludingTrailingWhitespace = textWidth + formattedText.Lines[0].TrailingWhitespaceWidth;
				var autoSize = FontSize == 0;
				var repeat = RepeatOverlayText;
				var textAlignment = TextAlignment;

				if (repeat)
				{
					for (int k = 0, count = quads.Count; k < count; k++)
					{
						DrawOverlayText(contentGroup, quads[k], formattedText, textWidth, textHeight,
							textWidthIncludingTrailingWhitespace, overlayText, autoSize, repeat, textAlignment);
					}
				}
				else
				{
					DrawOverlayText(contentGroup, quads[0], formattedText, textWidth, textHeight,
						textWidthIncludingTrailingWhitespace, overlayText, autoSize, repeat, textAlignment);
				}
			}
		}

		/// <summary>
		/// Decides for one quad how many copies go across (repeatX) and down (repeatY), then draws
		/// them. Because formattedText is shared between quads, each branch first undoes what an
		/// earlier quad left in it, such as MaxTextWidth or repeated copies.
		/// </summary>
		private static void DrawOverlayText(PdfContentGroup contentGroup, PdfQuad quad, PdfFormattedText formattedText,
			double textWidth, double textHeight, double textWidthIncludingTrailingWhitespace, string overlayText, bool autoSize,
			bool repeat, PdfTextAlignment textAlignment)
		{
			if (ClipOverlayText)
			{
				contentGroup = contentGroup.Elements.AddGroup();
				contentGroup.Elements.AddPath(
					new List<PdfSubpath>
					{
						new PdfSubpath(quad.Point0, true, quad.Point1, quad.Point2, quad.Point3)
					}, 
					PdfRenderingModes.Clip);
			}

			var bounds = quad.Bounds;

			int repeatX, repeatY;
			if (autoSize)
			{
				Scale(textWidthIncludingTrailingWhitespace, textHeight, repeat, ref contentGroup, ref bounds,
					out repeatX, out repeatY);
			}
			else if (textWidth > bounds.width)
			{
				repeatX = 1;
				if (formattedText.MaxTextWidth != bounds.width)
					formattedText.MaxTextWidth = bounds.width;

				if (repeat)
					formattedText.Clear().Append(overlayText);

				textWidth = formattedText.Width;
				textHeight = formattedText.Height;

				repeatY = repeat ? Math.Max((int) (bounds.height / textHeight), 1) : 1;
			}
			else
			{
				// Text that fits stays on one unwrapped line. With Repeat, copies fill the quad: a
				// quad 100 wide and 30 high, with text 30 wide (including trailing space) and 10
				// high, gives repeatX 3 and repeatY 3.
				if (formattedText.MaxTextWidth != 0)
					formattedText.MaxTextWidth = 0;

				if (repeat)
					formattedText.Clear().Append(overlayText);

				if (repeat)
				{
					repeatX = Math.Max((int) (bounds.width / textWidthIncludingTrailingWhitespace), 1);
					repeatY = Math.Max((int) (bounds.height / textHeight), 1);
				}
				else
				{
					repeatX = repeatY = 1;
				}
			}

			// Several copies across are joined into a single unwrapped line, and the width is
			// measured again for alignment.
			if (repeatX != 1)
			{
				formattedText.MaxTextWidth = 0;
				formattedText.Clear();

				for (int x = 0; x < repeatX; x++)
				{
					formattedText.Append(overlayText);
				}

				textWidth = formattedText.Width;
			}
			else if (repeat & autoSize)
			{
				formattedText.Clear().Append(overlayText);
			}

			var x0 = GetX(textAlignment, ref bounds, textWidth);
			// Rows start at the top of the bounds. y0 moves down one text height before each draw,
			// so copies stack downward.
			var y0 = bounds.bottom + bounds.height;
			var lines = formattedText.Lines;

			for (int y = 0; y < repeatY; y++)
			{
				if (lines.Count == 1)
				{
					y0 -= textHeight;
					contentGroup.DrawText(formattedText, new PdfPoint(x0, y0));
				}
				else
				{
					// Wrapped text is drawn line by line, so each line is aligned by its own
					// width.
					for (int i = 0; i < lines.Count; i++)
					{
						var line = new PdfFormattedTextLine(lines[i]);
						y0 -= line.Height;

						contentGroup.DrawText(line, new PdfPoint(GetX(textAlignment, ref bounds, line.Width), y0));
					}
				}
			}
		}

		/// <summary>
		/// Fits the text to the bounds by the smaller of the width and height ratios. Along the
		/// other axis, Repeat adds as many scaled copies as fit. Example: bounds 200 by 20 with
		/// text 50 by 10 give ratios 4 and 2, so scale is 2, repeatX is int(200 / 100) = 2 and
		/// repeatY is 1.
		/// </summary>
		[SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
		private static void Scale(double textWidth, double textHeight, bool repeat, ref PdfContentGroup contentGroup,
			ref PdfRect bounds, out int repeatX, out int repeatY)
		{
			var widthRatio = bounds.width / textWidth;
			var heightRatio = bounds.height / textHeight;
			double scale;
			if (widthRatio < heightRatio)
			{
				scale = widthRatio;
				repeatX = 1;
				repeatY = repeat ? Math.Max((int) (bounds.height / (scale * textHeight)), 1) : 1;
			}
			else if (heightRatio < widthRatio)
			{
				scale = heightRatio;
				repeatX = repeat ? Math.Max((int) (bounds.width / (scale * textWidth)), 1) : 1;
				repeatY = 1;
			}
			else
			{
				scale = widthRatio;
				repeatX = repeatY = 1;
			}

			// For any scale other than 1 or 0, drawing moves into a scaled group anchored so the
			// scaled text block ends at the top of the bounds. Bounds are then rewritten in the
			// group's unscaled units. In the example above, the translation is (left, bottom + 20
			// - 2·10·1) = (left, bottom), and bounds become 0, 0, 100 wide and 10 high.
			if (scale != 1 && scale != 0)
			{
				contentGroup = contentGroup.Elements.AddGroup();
				contentGroup.transform = new PdfMatrix(scale, 0, 0, scale, bounds.left,
					bounds.bottom + bounds.height - scale * textHeight * repeatY);

				bounds.left = bounds.bottom = 0;
				bounds.width /= scale;
				bounds.height = textHeight * repeatY;
			}
		}

		/// <summary>
		/// Example: Center with left 10, width 100 and text width 40 gives 10 + 30 = 40, and Right
		/// gives 70. Every other alignment returns left.
		/// </summary>
		private static double GetX(PdfTextAlignment textAlignment, ref PdfRect bounds, double textWidth)
		{
			switch (textAlignment)
			{
				case PdfTextAlignment.Right:
					return bounds.left + bounds.width - textWidth;
				case PdfTextAlignment.Center:
					return bounds.left + (bounds.width - textWidth) / 2;
				default:
					return bounds.left;
			}
		}
	}
}
