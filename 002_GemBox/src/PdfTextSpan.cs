/*
 * One decoded text code inside a glyph collection, linked to its neighbours through PreviousSpan
 * and NextSpan. The neighbour getters stop at the collection's firstGlyph. The constructor decodes
 * a font id and the characters from the byte code with the current font's decoder, and stores the
 * scale as the font size divided by 1000. Bounds are computed lazily and cached: each span's box
 * is offset from the previous span's bounds plus spacing. Computing one span therefore recursively
 * computes every earlier span in the chain, and quads map those bounds through the graphics state
 * and text matrix.
 */
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

sealed class PdfTextSpan : IQuadProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal GlyphCollection Page;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfTextSpan PreviousSpan;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfTextSpan NextSpan;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfRect? CachedBounds;

	private readonly PdfStringForm _format;

	private readonly ByteSegment _code;

	private double _scale;

	private readonly int _fontId;

	private readonly string _name;

	internal PdfTextSpan(GlyphCollection page, ref ByteSegment code, PdfStringForm format, double fontSizeScaled)
	{
		var decoder = page.GetGraphicsState().GetFont().bmst();
		
		this.Page = page;
		this._format = format;
		
		// code is passed by ref, so the segment stored in _code and used to get the characters is
		// the one left after DecodeCode has processed it.
		_fontId = decoder.DecodeCode(ref code);
		_code = code;
		_name = decoder.GetCharacters(GetFontId(), code);
		
		// Example: a scaled font size of 12 gives a scale of 0.012.
		this.SetScale(fontSizeScaled * 0.001);
	}

	internal PdfStringForm GetText()
	{
		return _format;
	}
	
	internal ByteSegment GetFont()
	{
		return _code;
	}

	public double GetScale()
	{
		return _scale;
	}

	internal void SetScale(double value)
	{
		_scale = value;
	}
	
	public int GetFontId()
	{
		return _fontId;
	}

	public string Name
	{
		get
		{
			return _name;
		}
	}

	public GlyphCollection GetPage()
	{
		return Page;
	}

	public PdfTextSpan GetPreviousSpan()
	{
		// The collection's first span has no previous span, even when its link is set.
		if(PreviousSpan != null && this != Page.firstGlyph)
		{
			return PreviousSpan;
		}
		
		return null;
	}

	public PdfTextSpan GetNextSpan()
	{
		// Returns null when the next link leads back to the collection's first span.
		if(NextSpan != null && NextSpan != Page.firstGlyph)
		{
			return NextSpan;
		}

		return null;
	}

	internal void Detach()
	{
		Page = null;
		// Clears the owner and both links; the neighbours' own links are not touched.
		PreviousSpan = NextSpan = null;
	}

	public PdfQuad GetQuad()
	{
		PdfRect bounds = GetBounds();
		return GetPage().GetGraphicsState().GetOrCreateState(null).ajdf(bounds, GetPage().GetTextMatrix());
	}

	internal PdfQuad GetQuadAndPoints(out PdfPoint topMiddle, out PdfPoint bottomMiddle)
	{
		PdfRect bounds = GetBounds();
		return GetPage().GetGraphicsState().GetOrCreateState(null).ajdf(bounds, GetPage().GetTextMatrix(), out topMiddle, out bottomMiddle);
	}

	internal PdfRect GetBounds()
	{
		var value = CachedBounds;
		
		if(value == null)
		{
			value = this.ComputeBounds();
			CachedBounds = value;
			return (PdfRect) value;
		}
		
		return (PdfRect) value;
	}
	
	PdfRect ComputeBounds()
	{
		var cfg = this.GetPage().GetGraphicsState();

		var parent = this.GetPreviousSpan();
		// The first span uses an empty rectangle, so its offset starts from zero.
		PdfRect parentRect = parent?.GetBounds() ?? default;
		PdfRect rect = cfg.GetOrCreateState(null).ajdi(GetFontId(), null);

		double relativeLocation = 0d;
		if(parent != null)
			relativeLocation += cfg.GetCharacterSpacing();

		// Word spacing is added only for spans whose decoded text equals the resolved string.
		if (Name == ResourceStrings.ResolveString(1898437289))
			relativeLocation += cfg.GetWordSpacing();

		double relativeRise = GetScale();
		if (relativeLocation != 0d)
		{
			// Spacing is divided by the font size, with zero treated as 1; example: spacing 2 at
			// size 10 adds 0.2 to the scale.
			double scaling = cfg.GetFontSize() == 0d ? 1d : cfg.GetFontSize();
			relativeRise += relativeLocation / scaling;
		}

		// When the font flag is true, spans advance along the y axis from the previous span's top;
		// otherwise they advance along the x axis from its right edge.
		if (cfg.GetFont().__n68c79ceb015fb3d3fb877018())
		{
			rect = new PdfRect(
			    rect.Left,
			    rect.Bottom + parentRect.Top + relativeRise,
			    rect.Width,
			    rect.Height);
		}
		else
		{
			rect = new PdfRect(
			    rect.Left + parentRect.Right + relativeRise,
			    rect.Bottom,
			    rect.Width,
			    rect.Height);
		}
		return rect;
	}
	
	public override string ToString()
	{
		return Name;
	}
}
