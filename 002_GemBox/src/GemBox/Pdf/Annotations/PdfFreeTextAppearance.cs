using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

/// <summary>Represents a free-text annotation appearance.</summary>
/// <seealso cref="PdfFreeTextAnnotation.Appearance" />
public sealed partial class PdfFreeTextAppearance : PdfAppearance
{
	private readonly PdfFreeTextAnnotation annotation;

	internal PdfFreeTextAppearance(PdfFreeTextAnnotation annotation) : base(annotation.GetDictionary())
	{
		this.annotation = annotation;
	}

	internal void SetSubtype(LineEndStyle value)
	{
		// The line-end style is stored as the intent name. None removes the entry instead of
		// writing a name.
		if (value != GetSubtype())
		{
			annotation.SetIntentName(value != LineEndStyle.None ? EnumHelper.ToPdfName<LineEndStyle>(value) : null);
			Invalidate();
		}
	}

	/// <summary>Gets or sets the width of the free text annotation's border line, in unscaled units.</summary>
	/// <value>A <see cref="Double" /> value between <c>0.0</c> and <see cref="Double.MaxValue" />.
	/// Zero value produces no visible border.
	/// The default value is <c>0.0</c>.</value>
	/// <seealso cref="BorderColor" />
	/// <seealso cref="BorderStyle" />
	public double BorderWidth
	{
		get => GetBorderWidth();
		set => SetBorderWidth(value);
	}

	/// <summary>Gets or sets the border line's style.</summary>
	/// <value>A <see cref="PdfBorderStyle" /> value that indicates the style to be used for drawing the border line.</value>
	/// <seealso cref="BorderColor" />
	/// <seealso cref="BorderWidth" />
	/// <example>
	/// <para>Creating a free text annotation and setting its border line style to be dashed.</para>
	/// <code region="PdfFreeTextAppearance_Border" source="Examples/CSharp/Annotations/AnnotationBorderExample.cs" />
	/// </example>
	public PdfBorderStyle BorderStyle
	{
		get => GetBorderStyle();
		set => SetBorderStyle(value);
	}

	/// <summary>Gets or sets the dash pattern used for drawing the border line.</summary>
	/// <value>A <see cref="PdfLineDashPattern" /> value that represents dash pattern for the drawing border line.</value>
	/// <seealso cref="BorderColor" />
	/// <seealso cref="BorderStyle" />
	/// <seealso cref="BorderWidth" />
	/// <example>
	/// <para>Creating a free text annotation with custom border dash pattern.</para>
	/// <code region="PdfFreeTextAppearance_Border" source="Examples/CSharp/Annotations/AnnotationBorderExample.cs" />
	/// </example>
	public PdfLineDashPattern BorderDashPattern
	{
		get => GetBorderDashPattern();
		set => SetBorderDashPattern(value);
	}

	/// <summary>Gets or sets the border line's color.</summary>
	/// <value>A <see cref="PdfColor" /> value that indicates the border line's color.
	/// The default value is <see cref="PdfColors.Black" />.</value>
	/// <seealso cref="BorderDashPattern" />
	/// <seealso cref="BorderStyle" />
	/// <seealso cref="BorderWidth" />
	public PdfColor BorderColor
	{
		get => GetBorderColor();
		set => SetBorderColor(value);
	}

	/// <summary>Gets or sets the opacity of the free text annotation.</summary>
	/// <value>A <see cref="Double" /> value that indicates the opacity, in fraction from <c>0.0</c> to <c>1.0</c>.
	/// The default value is <c>1.0</c>.</value>
	/// <seealso cref="FillColor" />
	public double Opacity
	{
		get => GetOpacity();
		set
		{
			SetOpacity(value);
			SetExtGState(value);

			// Opacity is also stored in the default appearance. The redraw happens only if that
			// stored value changed.
			if (GetDefaultAppearance().SetOpacity(value))
				Invalidate();
		}
	}

	/// <summary>Gets or sets the free text annotation interior color.</summary>
	/// <value>A <see cref="PdfColor" /> value that indicates the interior color, or <see langword="null" /> for no interior fill.
	/// The default value is <see langword="null" />.</value>
	/// <seealso cref="BorderColor" />
	/// <seealso cref="Opacity" />
	/// <example>
	/// <para>Setting interior color of free text annotations.</para>
	/// <code region="PdfFreeTextAppearance_InteriorColor" source="Examples/CSharp/Annotations/AnnotationColorsExample.cs" />
	/// </example>
	public PdfColor? FillColor
	{
		get => GetColor();
		set => SetColor(value);
	}

	/// <summary>Gets or sets the color of the annotation text.</summary>
	/// <value>A <see cref="PdfColor" /> value that indicates the text color.
	/// The default value is <see cref="PdfColors.Black" />.</value>
	/// <seealso cref="FontSize" />
	/// <seealso cref="FontFace" />
	/// <example>
	/// <para>Creating a free text annotation and setting its appearance.</para>
	/// <code region="PdfFreeTextAppearance_Appearance" source="Examples/CSharp/Annotations/AnnotationAppearanceExample.cs" />
	/// </example>
	public PdfColor FontColor
	{
		// Text color reads and writes the same value as BorderColor, so setting one changes the
		// other.
		get => GetBorderColor();
		set => SetBorderColor(value);
	}

	/// <summary>Gets or sets the font size of the annotation text, in points.</summary>
	/// <value>A <see cref="Double" /> value between <c>0.0</c> and <see cref="Double.MaxValue" /> that indicates the font size, in points.
	/// The default value is <c>0.0</c>, which is a special value that indicates that the text will be fit to the annotation bounds.</value>
	/// <seealso cref="FontColor" />
	/// <seealso cref="FontFace" />
	/// <example>
	/// <para>Creating a free text annotation and setting its appearance.</para>
	/// <code region="PdfFreeTextAppearance_Appearance" source="Examples/CSharp/Annotations/AnnotationAppearanceExample.cs" />
	/// </example>
	public double FontSize
	{
		get => GetFontSize();
		set => SetFontSize(value);
	}

	/// <summary>Gets or sets the face of the font that is used to draw the annotation text.</summary>
	/// <value>A <see cref="PdfFontFace" /> object that represents the font face that is used to draw the annotation text.</value>
	/// <seealso cref="FontColor" />
	/// <seealso cref="FontSize" />
	/// <example>
	/// <para>Creating a free text annotation and setting its appearance.</para>
	/// <code region="PdfFreeTextAppearance_Appearance" source="Examples/CSharp/Annotations/AnnotationAppearanceExample.cs" />
	/// </example>
	public PdfFontFace FontFace
	{
		get => GetStandardFontFace();
		set => SetStandardFontFace(value);
	}

	/// <summary>Gets or sets the alignment of the annotation text.</summary>
	/// <value>A <see cref="PdfTextAlignment" /> value that indicates the annotation text alignment.
	/// The default value is <see cref="PdfTextAlignment.Left" />.</value>
	/// <example>
	/// <para>Creating a free text annotation and setting different text alignments.</para>
	/// <code region="PdfFreeTextAppearance_Alignment" source="Examples/CSharp/Annotations/AnnotationAppearanceExample.cs" />
	/// </example>
	public PdfTextAlignment TextAlignment
	{
		get => GetStandardFontTextAlignment();
		set => SetStandardFontTextAlignment(value);
	}

	/// <summary>Gets or sets the free text annotation's text underline appearance.</summary>
	/// <value>A <see cref="PdfTextDecoration" /> value that indicates the text decoration.</value>
	/// <seealso cref="PdfFormattedStandardContentFont.IsUnderlined" />
	public PdfTextDecoration TextUnderline
	{
		get => textUnderline;
		set => textUnderline = value;
	}

	/// <summary>Gets or sets the free text annotation's text strikethrough appearance.</summary>
	/// <value>A <see cref="PdfTextDecoration" /> value that indicates the text decoration.</value>
	public PdfTextDecoration TextStrikethrough
	{
		get => textStrikethrough;
		set => textStrikethrough = value;
	}

	private protected override void UpdateAppearance()
	{
		// A non-null value here means SetContent is in progress. That object belongs to its
		// caller.
		var content = annotation.formattedContent;
		try
		{
			if (content == null)
			{
				var text = annotation.Content;
				// Null or empty text leaves content null. Then no text is drawn, and the rich and
				// plain text entries are cleared.
				if (!String.IsNullOrEmpty(text))
				{
					content = new();

					GetDefaultAppearance().ApplyTo(content);
					content.TextAlignment = this.TextAlignment;

					// Split always returns at least one element, so lines[0] exists. For example,
					// "a\r\nb" yields "a", a line break, then "b".
					var lines = CodePointClasses.LineBreakRegex.Split(text!);
					content.Append(lines[0]);
					for (int i = 1; i < lines.Length; i++)
					{
						content.AppendLine();
						content.Append(lines[i]);
					}
				}
			}

			var bounds = GetMediaBox(PdfFreeTextAnnotation.RectDifferenceKey, withBorderWidth: true);
			var borderWidth = this.BorderWidth;

			// borders: a wide pen line may extend beyond the rectangle bounds, so make the rectangle render bounds smaller than Bounds by half the border width
			var borderColor = this.BorderColor;
			var haveBorder = borderWidth > 0;

			var intent = annotation.Intent;
			var lineHeightRatio = 1.0;
			var adjustedBounds = bounds;

			if (content != null)
			{
				if (haveBorder)
					adjustedBounds.Inflate(-2 * borderWidth); // borders
				if (this.FontSize == 0)
				{
					// scale the font size so that the text fits the rectangle
					lineHeightRatio = Math.Min(
						Math.Min(content.Width != 0 ? adjustedBounds.Width / content.Width : 1, content.Height != 0 ? adjustedBounds.Height / content.Height : 1),
						1);
				}
				else
				{
					var resizeBounds = false;

					// content specific adjustments
					switch (intent)
					{
						case PdfMarkupAnnotationIntent.TextBox:
							// the text wraps at the rectangle width and the rectangle grows if the text is higher
							content.MaxTextWidth = adjustedBounds.Width;
							{
								var textHeight = content.Height;
								if (textHeight > adjustedBounds.Height)
								{
									adjustedBounds.height = textHeight;
									resizeBounds = true;
								}
							}

							break;
						case PdfMarkupAnnotationIntent.TextCallout:
							// same as 'TextBox' but the rectangle height always follows the text height
							content.MaxTextWidth = adjustedBounds.Width;
							{
								var textHeight = content.Height;
								if (textHeight != adjustedBounds.Height)
								{
									adjustedBounds.height = textHeight;
									resizeBounds = true;
								}
							}

							break;
						// No wrap width is set here, so the box grows in both directions to fit
						// the unwrapped text.
						case PdfMarkupAnnotationIntent.TextComment:
							// expand the rectangle so that the text is not clipped
							{
								var textHeight = content.Height;
								if (textHeight > adjustedBounds.Height)
								{
									adjustedBounds.height = textHeight;
									resizeBounds = true;
								}
							}

							{
								var textWidth = content.Width;
								if (textWidth > adjustedBounds.Width)
								{
									adjustedBounds.width = textWidth;
									resizeBounds = true;
								}
							}

							break;
					}

					if (resizeBounds)
					{
						bounds = adjustedBounds;
						if (haveBorder)
							bounds.Inflate(2 * borderWidth);

						// BeginInit and EndInit(refresh: false) keep the media-box update from
						// triggering another redraw while this one runs.
						BeginInit();
						SetMediaBox(PdfFreeTextAnnotation.RectDifferenceKey, new PdfSize(bounds.Width, bounds.Height));
						EndInit(refresh: false);
					}
				}
			}

			// Bounds are read after any resize, so the form matches the new size.
			var appearBounds = GetAnnotation().Bounds;
			var form = new PdfForm(this.Document!, appearBounds.ToSize());
			var c = form.Content;
			c.BeginEdit();

			var fillColor = FillColor;
			// A rectangle path is added only when there is a fill or a border to show.
			if (fillColor != null || haveBorder) // border
			{
				var rect = c.Elements.AddPath()!;

				var rectBounds = bounds;
				if (haveBorder)
					rectBounds.Inflate(-borderWidth / 2.0);

				rect.AddRectangle(new(rectBounds.Left, rectBounds.Bottom), new(rectBounds.Width, rectBounds.Height));

				var opacity = this.Opacity;
				if (fillColor != null)
				{
					rect.SetVisible(true);
					rect.SetFillColor(fillColor.GetValueOrDefault());
					rect.SetFillOpacity(opacity);
				}

				if (haveBorder)
				{
					rect.SetStrokeEnabled(true);
					rect.SetStrokeWidth(borderWidth);
					rect.SetStrokeColor(borderColor);
					if (this.BorderStyle == PdfBorderStyle.Dashed)
						rect.SetStrokeDashPattern(this.BorderDashPattern);
					rect.SetStrokeOpacity(opacity);
				}
			}

			if (intent == PdfMarkupAnnotationIntent.TextCallout) // callout line
			{
				var calloutLine = this.annotation.GetPoints();
				// An empty callout line draws nothing. A single point only starts a subpath and
				// draws no segment.
				if (calloutLine.Count > 0)
				{
					// Callout points are in page space. Subtracting the lower-left corner of the
					// bounds moves them into form space.
					var boundsLocation = new PdfPoint(appearBounds.Left, appearBounds.Bottom);
					var calloutLinePath = c.Elements.AddPath()!;

					var point = calloutLine[0];
					calloutLinePath.BeginSubpath(new(point.X - boundsLocation.X, point.Y - boundsLocation.Y));
					for (int i = 1, count = calloutLine.Count; i < count; i++)
					{
						point = calloutLine[i];
						calloutLinePath.LineTo(new(point.X - boundsLocation.X, point.Y - boundsLocation.Y));
					}

					calloutLinePath.SetStrokeEnabled(true);
					calloutLinePath.SetStrokeOpacity(this.Opacity);
					if (haveBorder)
					{
						calloutLinePath.SetStrokeWidth(borderWidth);
						calloutLinePath.SetStrokeColor(borderColor);
						if (this.BorderStyle == PdfBorderStyle.Dashed)
							calloutLinePath.SetStrokeDashPattern(this.BorderDashPattern);
					}
					else
					{
						// In PDF a zero line width draws the thinnest line the device can render,
						// so the callout stays visible without a border.
						calloutLinePath.SetStrokeWidth(0);
						calloutLinePath.SetStrokeColor(PdfColors.Black);
					}
				}
			}

			// text 
			if (content != null)
			{
				var alignment = content.TextAlignment;
				
				var leftOffset = adjustedBounds.Left;
				
				// Text is placed by its bottom edge, scaled. For example, a top of 200, a height
				// of 40 and a ratio of 0.5 give 180.
				var topOffset = adjustedBounds.Top - lineHeightRatio * content.Height;
				// The anchor moves for right or centre alignment only when there is no wrap width.
				// With a wrap width set, alignment happens inside that width.
				if (alignment != PdfTextAlignment.Left && content.MaxTextWidth == 0)
				{
					if (alignment == PdfTextAlignment.Right)
						leftOffset += adjustedBounds.Width;
					else if (alignment == PdfTextAlignment.Center)
						leftOffset += adjustedBounds.Width / 2.0;
				}

				c.DrawText(content, new PdfMatrix(lineHeightRatio, 0, 0, lineHeightRatio, leftOffset, topOffset));
				// The stored rich text and plain text are regenerated from what was drawn, so they
				// match the appearance.
				annotation.SetRichText(FormattedTextXml.ToXml(content, out var contentText));
				annotation.SetContentText(contentText);
			}
			else
			{
				annotation.SetContentText(null);
				annotation.SetRichText(null);
			}

			c.EndEdit();
			
			Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Default, form);
		}
		finally
		{
			// Only content built in this method is disposed here. The object SetContent passed in
			// stays with its caller.
			if (content != annotation.formattedContent)
				content?.Dispose();
		}
	}
}
