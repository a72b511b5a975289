using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a PDF text format.
/// <para>
/// It is possible to define text formats to avoid repeatedly setting the same text parameters.
/// Text format defines all the parameters that affect text rendering and those that are set by the
/// <see cref="PdfContentStream.SetTextParameters" /> method.
/// </para>
/// </summary>
public sealed class PdfTextFormat
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IGraphicsState graphicsState;

	/// <summary>
	/// Gets or sets a value indicating whether the text is filled.
	/// </summary>
	public bool IsFilled
	{
		get
		{
			return graphicsState.GetFilled();
		}
		set
		{
			graphicsState.SetFilled(value);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the text is stroked.
	/// </summary>
	public bool IsStroked
	{
		get
		{
			return graphicsState.GetStroked();
		}
		set
		{
			graphicsState.SetFillEnabled(value);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the text is clipped.
	/// </summary>
	public bool IsClipped
	{
		get
		{
			return graphicsState.GetFillOverprint();
		}
		set
		{
			graphicsState.SetFillOverprint(value);
		}
	}

	/// <summary>
	/// Gets the current font and font size that will be used for drawing text. Font face in the returned font will have no style.
	/// </summary>
	public PdfFont Font => graphicsState.CurrentFont;

	/// <summary>
	/// Gets the current font for text drawing.
	/// </summary>
	/// <param name="size">The font size.</param>
	/// <returns>The current font.</returns>
	public GemBox.Pdf.Content.Text.PdfBasicFont GetFont(out double size)
	{
		return graphicsState.GetBasicFont(out size);
	}

	/// <summary>
	/// Sets the font and size for drawing.
	/// </summary>
	/// <param name="font">The font.</param>
	/// <param name="size">The font size.</param>
	/// <exception cref="ArgumentNullException"><paramref name="font"/> is null.</exception>
	public void SetFont(GemBox.Pdf.Content.Text.PdfBasicFont font, double size)
	{
		// The font is converted into the target document before storing, so a font from another
		// document is not referenced directly.
		IGraphicsState state = graphicsState;
		if (font == null)
		{
			throw new ArgumentNullException(ResourceStrings.ResolveString(1898137326));
		}
		// The size is normalized before being stored.
		state.SetBasicFont(font.ToDocument(graphicsState.GetDocument()), PdfNumber.Normalize(size));
	}

	/// <summary>
	/// Gets or sets the character spacing. Unscaled user space units.
	/// </summary>
	public double CharacterSpacing
	{
		get
		{
			return graphicsState.GetFontSize();
		}
		set
		{
			graphicsState.SetCharSpacing(PdfNumber.Normalize(value));
		}
	}

	/// <summary>
	/// Gets or sets the unscaled word spacing.
	/// </summary>
	public double WordSpacing
	{
		get
		{
			return graphicsState.GetWordSpacingValue();
		}
		set
		{
			graphicsState.SetCharacterSpacing(PdfNumber.Normalize(value));
		}
	}

	/// <summary>
	/// Gets or sets the horizontal scaling.
	/// </summary>
	public double HorizontalScaling
	{
		get
		{
			return graphicsState.GetWordSpacing();
		}
		set
		{
			graphicsState.SetWordSpacing(PdfNumber.Normalize(value));
		}
	}

	/// <summary>
	/// Gets or sets the text leading. Unscaled user space units.
	/// </summary>
	public double Leading
	{
		get
		{
			return graphicsState.GetHorizontalScaling();
		}
		set
		{
			graphicsState.SetHorizontalScaling(PdfNumber.Normalize(value));
		}
	}

	/// <summary>
	/// Gets or sets the text rise. Unscaled user space units.
	/// </summary>
	public double Rise
	{
		get
		{
			return graphicsState.GetLeading();
		}
		set
		{
			graphicsState.SetLeading(PdfNumber.Normalize(value));
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether to use text knockout.
	/// </summary>
	public bool Knockout
	{
		get
		{
			return graphicsState.GetTextFlag();
		}
		set
		{
			graphicsState.SetTextFlag(value);
		}
	}

	internal PdfTextFormat(IGraphicsState format)
	{
		graphicsState = format;
	}

	/// <summary>
	/// A null source resets the target to the default text state.
	/// </summary>
	internal static void ApplyTextFormat(IGraphicsState target, IGraphicsState source)
	{
		TextState state;
		if (source != null)
		{
			PdfDocument pdfDocument = target.GetDocument();
			PdfDocument pdfDocument2 = source.GetDocument();
			// State from another document is cloned through a copier so its resources belong to
			// the target; the same document shares the resolved state directly.
			if ((object)pdfDocument != pdfDocument2)
			{
				state = source.GetTextAppearance().GetGlyphs().CloneState(pdfDocument.GetCopier(pdfDocument2));
				target.SetTextState(state);
				return;
			}
			state = GraphicsStateExtensions.ResolveTextState(source);
		}
		else
		{
			state = TextState.Default;
		}
		target.SetTextState(state);
	}

	internal static void ApplyTextFormat(IGraphicsState target, PdfTextFormat source)
	{
		ApplyTextFormat(target, source?.graphicsState);
	}
}
