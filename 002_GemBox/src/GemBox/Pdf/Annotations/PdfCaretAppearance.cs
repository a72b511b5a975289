/*
 * Builds the appearance stream of a caret annotation from its color, opacity, padded bounds and
 * symbol entry. The appearance shares the owning annotation's dictionary. UpdateContent draws a
 * filled caret shape when a color is set. When the symbol is the paragraph name, it also draws a
 * paragraph glyph to the right of the caret and enlarges the owner's padding so the glyph fits.
 */
using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

/// <summary>
/// Represents a caret annotation appearance.
/// </summary>
/// <seealso cref="PdfCaretAnnotation.Appearance"/>
/// <seealso cref="PdfAnnotation.Appearance"/>
public sealed class PdfCaretAppearance : PdfAppearance
{
	/// <summary>
	/// Owner whose dictionary backs this appearance; used to read the symbol entry and to write
	/// enlarged bounds padding.
	/// </summary>
	private readonly PdfCaretAnnotation _Owner;

	internal PdfCaretAppearance(PdfCaretAnnotation owner) : base(owner.GetDictionary())
	{
		_Owner = owner;
	}

	private static readonly PdfName ParagraphSymbolValue = PdfName.Get(PdfResourceStrings.GetString(1898417217));

	/// <summary>
	/// Gets or sets the annotation border and background color.
	/// <c>null</c> to remove the color.
	/// </summary>
	public PdfColor? Color { get => GetColor(); set => SetColor(value); }

	/// <inheritdoc cref="PdfAnnotation.Opacity"/>
	public double Opacity { get => GetOpacity(); set { SetOpacity(value); SetAlpha(value); } }

	private protected override void UpdateContent()
	{
		var color = Color;
		var opacity = Opacity;
		var rectangle = GetRectangle(PdfCaretAnnotation.BoundsPaddingName, true);
		var isSymbolParagraph = ParagraphSymbolValue.Equals(_Owner.GetDictionary().GetEntry(PdfCaretAnnotation.SymbolName));

		// With neither a color nor the paragraph symbol there is nothing to draw.
		if (!color.HasValue && !isSymbolParagraph)
		{
			// Return empty content stream.
			InitEmptyContentStream();
			return;
		}

		PdfFormattedText? text = null;
		PdfPoint textLocation = default;

		try
		{
			if (isSymbolParagraph)
			{
				text = new();
				text.FontFace = new(PdfResourceStrings.GetString(1898330733));
				text.Color = color ?? PdfColors.Black;
				if (opacity != 1)
					text.Opacity = opacity;

				text.Append(PdfResourceStrings.GetString(1898168189));
				// Measures the glyph height at the default font size; the next step scales the
				// size by the smaller rectangle side over this height, so a side of 10 and a
				// measured height of 5 doubles it.
				var horizontalOffset = text.Height;
				text.Clear();

				text.FontSize *= Math.Min(rectangle.Width, rectangle.Height) / horizontalOffset;
				text.Append(PdfResourceStrings.GetString(1898168189));

				// Places the glyph to the right of the rectangle: with left 0 and width 10, X is
				// 15.
				textLocation = new(rectangle.Left + rectangle.Width * 3 / 2, rectangle.Bottom + rectangle.Height * 1 / 2 - text.Height);

				BeginInit();
				var boundsPadding = _Owner.BoundsPadding;
				// Math.Max only grows each padding side, so existing larger padding is kept; after
				// saving, the rectangle and location are recomputed from the new padding.
				boundsPadding.bottomValue = Math.Max(boundsPadding.bottomValue, rectangle.bottom - textLocation.Y);
				boundsPadding.rightValue = Math.Max(boundsPadding.rightValue, (textLocation.X + text.Width) - rectangle.Right);
				boundsPadding.topValue = Math.Max(boundsPadding.topValue, (textLocation.Y + text.Height) - rectangle.Top);
				_Owner.SetPadding(PdfCaretAnnotation.BoundsPaddingName, boundsPadding, true);
				rectangle = GetRectangle(PdfCaretAnnotation.BoundsPaddingName, true);
				textLocation = new(rectangle.Left + rectangle.Width * 3 / 2, rectangle.Bottom + rectangle.Height * 1 / 2 - text.Height);
				CheckEditable(false);
			}

			var content = new PdfForm(Forms, _Owner.Bounds.ToSize());
			var editor = content.Content;
			editor.BeginEdit();

			// Draw the caret symbol by forming a custom triangle.
			if (color.HasValue)
			{
				// Closed subpath starting at the bottom-left corner, joined through the center to
				// the top middle and on to the bottom-right corner, then filled with the color.
				var subpath = new PdfSubpath(new(rectangle.left, rectangle.bottom), true);
				var midX = rectangle.left + rectangle.width / 2;
				var midY = rectangle.bottom + rectangle.height / 2;

				var topPoint = new PdfPoint(midX, rectangle.bottom);
				var midPoint = new PdfPoint(midX, midY);
				subpath.Segments.Add(topPoint, midPoint, new PdfPoint(midX, rectangle.Top));
				subpath.Segments.Add(midPoint, topPoint, new PdfPoint(rectangle.Right, rectangle.bottom));

				var triangle = editor.Elements.AddPath(new() { subpath }, PathPaintMode.Fill);
				triangle.SetFillColor(color.GetValueOrDefault());
				if (opacity != 1)
					triangle.SetOpacity(opacity);
			}

			// Draw the paragraph symbol.
			if (isSymbolParagraph)
				editor.DrawText(text!, textLocation);

			editor.EndEdit(false, false);
			Set(content);
		}
		finally
		{
			// Disposed in finally so the text is released even if drawing throws.
			text?.Dispose();
		}
	}
}
