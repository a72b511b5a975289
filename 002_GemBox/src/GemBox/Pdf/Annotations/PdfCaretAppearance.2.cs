/*
 * Builds the normal appearance of a caret annotation from its color, opacity, bounds and the
 * parent dictionary's Sy name, and shares that dictionary through the base constructor.
 * BuildAppearance removes the appearance when there is neither a color nor the paragraph symbol.
 * Otherwise it measures a text, grows the parent's bounds padding so the text fits, and recomputes
 * the bounds. It then draws a filled path and the text into a new form, stores the form, and
 * disposes the text.
 */
namespace GemBox.Pdf.Annotations;

using System;
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents the appearance of the <seealso cref="PdfCaretAnnotation" />.
/// </summary>
public sealed class PdfCaretAppearance : PdfAppearance
{
	private readonly PdfCaretAnnotation parent;

	internal PdfCaretAppearance(PdfCaretAnnotation parent)
		: base(parent.GetAnnotationDictionary())
	{
		this.parent = parent;
	}

	#region Static fields

	/// <summary>
	/// When the Sy entry equals this name, a text is drawn beside the symbol.
	/// </summary>
	private static readonly PdfName ContentSymbol_Paragraph = PdfName.Create("P");

	#endregion

	#region Public properties

	/// <summary>
	/// The color of the caret symbol.
	/// </summary>
	public PdfColor? Color
	{
		get => this.GetFillColor();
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
		}
	}

	#endregion

	#region TryUpdateAppearance

	private protected override void BuildAppearance()
	{
		var color = this.Color;
		var opacity = this.Opacity;
		var bounds = this.SetColor(
			PdfCaretAnnotation.BoundsPaddingProperty, true);

		bool hasText = ContentSymbol_Paragraph
			.Equals(this.parent.GetAnnotationDictionary().GetPdfNameOrNull(PdfCaretAnnotation.AppearanceStateProperty));

		// With no color and no paragraph symbol there is nothing to draw, so any existing
		// appearance is removed.
		if (color == null && hasText == false)
		{
			this.TryRemove_WithoutCheck();
			return;
		}

		// 1. Calculate text.

		PdfFormattedText? text = null;
		PdfPoint textPosition = default;

		try
		{
			if (hasText == true)
			{
				text = new PdfFormattedText
				{
					FontFace = new PdfFontFace(StringResources.GetString(977203702)),
					Color = color ?? PdfColors.Black
				};

				if (opacity != 1)
					text.Opacity = opacity;

				text.Append(StringResources.GetString(977153796));

				// The first append only measures the height at the default size. The text is then
				// rebuilt at a size scaled so its height equals the smaller bounds side. For
				// example, bounds of 10×20 and a measured height of 12 scale the size by 10/12.
				var unscaledHeight = text.Height;
				text.Clear();
				text.FontSize *= Math.Min(bounds.Width, bounds.Height) / unscaledHeight;

				text.Append(StringResources.GetString(977153796));

				// The text starts 1.5 bounds widths right of the left edge, and its bottom sits
				// one text height below the vertical middle.
				textPosition = new PdfPoint(
					bounds.Left + bounds.Width * 1.5,
					bounds.Bottom + bounds.Height * 0.5 - text.Height);

				this.BeginInit();
				var boundsPadding = this.parent.BoundsPadding;
				// Each side is only ever enlarged, because Math.Max keeps an existing larger
				// padding. After the padding is written, the bounds and the text position are
				// recomputed, so the text lines up with the padded area.
				boundsPadding.Bottom = Math.Max(boundsPadding.Bottom, bounds.bottom - textPosition.Y);
				boundsPadding.Right = Math.Max(boundsPadding.Right, textPosition.X + text.Width - bounds.Right);
				boundsPadding.Top = Math.Max(boundsPadding.Top, textPosition.Y + text.Height - bounds.Top);
				this.parent.SetValue(PdfCaretAnnotation.BoundsPaddingProperty, boundsPadding, true);
				bounds = this.SetColor(PdfCaretAnnotation.BoundsPaddingProperty, true);
				textPosition = new PdfPoint(
					bounds.Left + bounds.Width * 1.5,
					bounds.Bottom + bounds.Height * 0.5 - text.Height);
				this.EndInit(false);
			}

			// 2. Draw new appearance.

			var form = new PdfForm(this.Resources, this.parent.Bounds.SetSize());
			var content = form.Content;
			content.BeginEdit();

			// 2.1. Draw symbol.

			if (color is not null)
			{
				// The path starts at the bottom-left and runs to the bottom middle, up through the
				// vertical midpoint to the top middle, back down the same points, and out to the
				// bottom-right.
				var path = new PdfSubpath(
					new PdfPoint(bounds.left, bounds.bottom), true);

				var middleX = bounds.left + bounds.width / 2;
				var topY = bounds.bottom + bounds.height / 2;

				var point1 = new PdfPoint(middleX, bounds.bottom);
				var point2 = new PdfPoint(middleX, topY);

				path.Segments.AddRange(
					point1, point2, new PdfPoint(middleX, bounds.Top));

				path.Segments.AddRange(
					point2, point1, new PdfPoint(bounds.Right, bounds.bottom));

				var element = content.Elements.AddPath(new List<PdfSubpath>(1) { path }, PdfPaintMode.Fill);

				element.SetFillColor(color.Value);

				// Fill opacity is written only when it differs from the default of 1.
				if (opacity != 1)
					element.SetFillOpacity(opacity);
			}

			// 2.2. Draw text.

			if (hasText == true)
				content.DrawText(text, textPosition);

			content.EndEdit(false);
			this.Set(form);
		}
		finally
		{
			// The text is disposed even when drawing throws.
			text?.Dispose();
		}
	}

	#endregion
}
