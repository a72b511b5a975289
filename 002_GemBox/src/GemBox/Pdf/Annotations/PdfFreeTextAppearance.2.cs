/*
 * Builds the normal appearance of a free-text annotation. The text comes from the parent's
 * prepared freeTextContent, or is built here from the Content string using the shared text style
 * and alignment. With FontSize 0 the text is scaled down to fit the bounds. Otherwise the bounds
 * are grown or resized according to the intent and written back to the parent. The form then
 * receives an optional background and border rectangle, a callout line for TextCallout, and the
 * text. The parent's default font locator is then updated, and any text built here is disposed.
 */
namespace GemBox.Pdf.Annotations;

using System;
using GemBox.Pdf.Content;

/// <summary>
/// Represents the appearance of the <seealso cref="PdfFreeTextAnnotation" />.
/// </summary>
public sealed class PdfFreeTextAppearance : PdfAppearance
{
	private readonly PdfFreeTextAnnotation parent;

	internal PdfFreeTextAppearance(PdfFreeTextAnnotation parent)
		: base(parent.GetAnnotationDictionary())
	{
		this.parent = parent;
	}

	#region Public properties

	/// <inheritdoc cref="PdfBorderAppearance.Width" />
	public double BorderWidth
	{
		get => this.Internal_get_BorderWidth();
		set => this.Internal_set_BorderWidth(value);
	}
	
	/// <inheritdoc cref="PdfBorderAppearance.Style" />
	public PdfBorderStyle BorderStyle
	{
		get => this.Internal_get_BorderStyle();
		set => this.SetValue(value);
	}
	
	/// <inheritdoc cref="PdfBorderAppearance.DashPattern" />
	public PdfLineDashPattern BorderDashPattern
	{
		get => this.Internal_get_BorderDashPattern();
		set => this.SetValue(value);
	}
	
	/// <inheritdoc cref="PdfBorderAppearance.Color" />
	public PdfColor BorderColor
	{
		get => this.GetTextColor();
		set => this.SetColor(value);
	}
	
	/// <inheritdoc cref="PdfAnnotation.Opacity" />
	public double Opacity
	{
		get => this.GetOpacity();
		set
		{
			this.SetOpacity(value);
			this.SetColor(value);
			
			// The text style's opacity is changed too, and the appearance is rebuilt only when
			// that call reports a change.
			if (this.GetTextStyle().SetOpacity(value))
				this.TryUpdate();
		}
	}

	/// <summary>
	/// The background color.
	/// </summary>
	public PdfColor? FillColor
	{
		get => this.GetFillColor();
		set => this.SetColor(value);
	}

	/// <summary>
	/// The text color.
	/// </summary>
	public PdfColor FontColor
	{
		get => this.GetTextColor();
		set => this.SetColor(value);
	}

	/// <summary>
	/// The text size. To automatically fit the text to the annotation's Rectangle, set this to 0.
	/// </summary>
	public double FontSize
	{
		get => this.GetFontSize();
		set => this.SetFontSize(value);
	}

	/// <summary>
	/// The text font.
	/// </summary>
	public PdfFontFace FontFace
	{
		get => this.GetFontFace();
		set => this.SetFontFace(value);
	}

	/// <summary>
	/// The text alignment.
	/// </summary>
	public PdfTextAlignment TextAlignment
	{
		get => this.GetTextAlignment();
		set => this.SetValue(value);
	}

	/// <summary>
	/// Indicates the formatting of the underlined text.
	/// </summary>
	public PdfTextDecoration TextUnderline
	{
		get => this.textUnderline;
		set => this.textUnderline = value;
	}
	
	/// <summary>
	/// Indicates the formatting of the strikethrough text.
	/// </summary>
	public PdfTextDecoration TextStrikethrough
	{
		get => this.textStrikethrough;
		set => this.textStrikethrough = value;
	}

	internal void SetLineEnding(PdfLineEnding lineEnding)
	{
		// Nothing is written or rebuilt when the ending is unchanged; None is stored as a null
		// name.
		if (lineEnding != this.GetLineEnding())
		{
			this.parent.SetLineEndingName(lineEnding != PdfLineEnding.None
				? EnumHelper.ToPdfName(lineEnding)
				: null);
			
			this.TryUpdate();
		}
	}

	#endregion

	#region TryUpdateAppearance

	private protected override void BuildAppearance()
	{
		// freeTextContent belongs to the parent; the finally block disposes only a text built in
		// this method.
		var text = this.parent.freeTextContent;

		try
		{
			if (text is null)
			{
				var contents = this.parent.Content;
				if (string.IsNullOrEmpty(contents) == false)
				{
					text = new PdfFormattedText();
					this.GetTextStyle().ApplyTo(text);
					text.TextAlignment = this.TextAlignment;
					
					// The first line is appended directly, and each later line follows a line
					// break, so n lines give n−1 breaks. This relies on the split returning at
					// least one element.
					var lines = LineSplitter.Split(contents);
					text.Append(lines[0]);

					for (int i = 1; i < lines.Length; i++)
					{
						text.AppendLine();
						text.Append(lines[i]);
					}
				}
			}

			var bounds = this.SetColor(PdfFreeTextAnnotation.bounds_Key, true);
			double borderWidth = this.BorderWidth;
			var borderColor = this.BorderColor;
			bool hasBorder = borderWidth > 0;
			
			var intent = this.parent.Intent;
			double textScale = 1;
			var textBounds = bounds;

			if (text is not null)
			{
				if (hasBorder)
					textBounds.Inflate(-2 * borderWidth);
				
				// Check if we need to scale the text and/or resize the bounds for the text content.
				if (this.FontSize == 0)
				{
					// The scale is the smaller of the width and height ratios, capped at 1, so
					// text shrinks to fit but never grows; a zero text dimension counts as ratio
					// 1. Example: an area of 100×50 and text of 200×20 give min(0.5, 2.5, 1) =
					// 0.5.
					textScale = Math.Min(Math.Min(
						text.Width != 0 ? textBounds.Width / text.Width : 1,
						text.Height != 0 ? textBounds.Height / text.Height : 1), 1);
				}
				else
				{
					bool resizeBounds = false;
					
					switch (intent)
					{
						// A text box wraps to the area width and only ever grows in height.
						case PdfMarkupAnnotationIntent.TextBox:
						{
							text.MaxTextWidth = textBounds.Width;
							double textHeight = text.Height;

							if (textHeight > textBounds.Height)
							{
								textBounds.height = textHeight;
								resizeBounds = true;
							}

							break;
						}
						// A callout wraps to the area width and takes exactly the text height,
						// shrinking as well as growing.
						case PdfMarkupAnnotationIntent.TextCallout:
						{
							text.MaxTextWidth = textBounds.Width;
							double textHeight = text.Height;
							
							if (textHeight != textBounds.Height)
							{
								textBounds.height = textHeight;
								resizeBounds = true;
							}

							break;
						}
						// A comment does not wrap; width and height each grow to the text size but
						// never shrink.
						case PdfMarkupAnnotationIntent.TextComment:
						{
							double textHeight = text.Height;
							
							if (textHeight > textBounds.Height)
							{
								textBounds.height = textHeight;
								resizeBounds = true;
							}
							
							double textWidth = text.Width;
							
							if (textWidth > textBounds.Width)
							{
								textBounds.width = textWidth;
								resizeBounds = true;
							}

							break;
						}
					}

					if (resizeBounds)
					{
						// The border allowance is added back so the new bounds enclose both the
						// text and the border before they are written to the parent.
						bounds = textBounds;

						if (hasBorder)
							bounds.Inflate(2 * borderWidth);
						
						this.BeginInit();
						this.SetColor(
							PdfFreeTextAnnotation.bounds_Key, new PdfSize(bounds.Width, bounds.Height));
						this.EndInit(false);
					}
				}
			}

			// The form is sized from the annotation bounds as they are after any resize above.
			var annot = this.GetAnnotation().Bounds;
			var form = new PdfForm(this.Resources, annot.SetSize());
			var content = form.Content;
			content.BeginEdit();
			
			// 1. Create background and border properties.
			{
				bool hasFill = this.FillColor is not null;

				if (hasFill || hasBorder)
				{
					var path = content.Elements.AddPath();
					var actualBounds = bounds;

					if (hasBorder)
						actualBounds.Inflate(-borderWidth / 2);

					path.AddRectangle(
						new PdfPoint(actualBounds.Left, actualBounds.Bottom),
						new PdfSize(actualBounds.Width, actualBounds.Height));

					double opacity = this.Opacity;

					if (hasFill)
					{
						path.SetFillMode(true);
						path.SetFillColor(this.FillColor!.Value);
						path.SetFillOpacity(opacity);
					}

					if (hasBorder)
					{
						path.SetStrokeMode(true);
						path.SetLineWidth(borderWidth);
						path.SetStrokeColor(borderColor);
						
						if (this.BorderStyle == PdfBorderStyle.Dashed)
						{
							path.SetLineDashPattern(this.BorderDashPattern);
						}

						path.SetStrokeOpacity(opacity);
					}
				}
			}

			if (intent == PdfMarkupAnnotationIntent.TextCallout)
			{
				// Callout points are in page coordinates and are shifted by the annotation's
				// bottom-left corner into form coordinates. Without a border, the line uses width
				// 0 and black.
				var points = this.parent.GetCalloutCoordinates();

				if (points.Count > 0)
				{
					var rectBottomLeft = new PdfPoint(annot.Left, annot.Bottom);
					
					var path = content.Elements.AddPath();
					int pointCount = points.Count;

					var point0 = points[0];
					path.BeginSubpath(new PdfPoint(
						point0.X - rectBottomLeft.X, point0.Y - rectBottomLeft.Y));

					for (int i = 1; i < pointCount; i++)
					{
						var point = points[i];
						path.LineTo(new PdfPoint(
							point.X - rectBottomLeft.X, point.Y - rectBottomLeft.Y));
					}

					path.SetStrokeMode(true);
					path.SetStrokeOpacity(Opacity);

					if (hasBorder)
					{
						path.SetLineWidth(borderWidth);
						path.SetStrokeColor(borderColor);

						if (this.BorderStyle == PdfBorderStyle.Dashed)
						{
							path.SetLineDashPattern(this.BorderDashPattern);
						}
					}
					else
					{
						path.SetLineWidth(0);
						path.SetStrokeColor(PdfColors.Black);
					}
				}
			}

			if (text is not null)
			{
				var alignment = text.TextAlignment;

				double x = textBounds.Left;
				// Subtracting the scaled height aligns the text's top with the top of the text
				// area.
				double y = textBounds.Top - textScale * text.Height;

				// The alignment offset is applied only when no wrap width is set. Right moves the
				// anchor by the full width and Center by half.
				if (alignment != PdfTextAlignment.Left && text.MaxTextWidth == 0)
				{
					switch (alignment)
					{
						case PdfTextAlignment.Right:
							x += textBounds.Width;
							break;

						case PdfTextAlignment.Center:
							x += textBounds.Width / 2;
							break;
					}
				}

				// The matrix scales uniformly by textScale and translates to (x, y).
				content.DrawText(text, new PdfMatrix(textScale, 0, 0, textScale, x, y));

				// The parent records the default font found in the text; when there is no text,
				// both defaults are cleared below.
				this.parent.SetDefaultFontToResources(
					ContentBuilder.TryGetDefaultFontLocator(text, out string? defaultFontLocator));
				
				this.parent.SetDefaultFontLocator(defaultFontLocator);
			}
			else
			{
				// Remove defaults.
				
				this.parent.SetDefaultFontLocator(null);
				this.parent.SetDefaultFontToResources(null);
			}

			// 2. Finalize changes
			content.EndEdit(false);
			// The form is stored as the normal appearance in the default state.
			this.Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Default, form);
		}
		finally
		{
			// A null text here always equals a null freeTextContent, so the null-forgiving dispose
			// is reached only for a text built in this method.
			if (!ReferenceEquals(text, this.parent.freeTextContent))
				text!.Dispose();
		}
	}

	#endregion
}
