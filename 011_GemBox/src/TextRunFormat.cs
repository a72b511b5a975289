internal sealed partial class TextRunFormat : ResourceHolder3, jgb, FallbackBrush {
	/// <summary>
	/// Shape element this format reads from and writes back to; its foreground string holds the
	/// appearance content that the constructor parses and UpdateAppearance replaces.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ShapeElementBase element;

	/// <summary>
	/// Matrix captured from the content writer in the constructor; UpdateAppearance passes it back
	/// into processing, and a y skew in it turns on italic simulation in GetFont.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AffineTransform2 transform;

	/// <summary>
	/// Decoded appearance bytes; null when the constructor found no foreground, until
	/// UpdateAppearance creates a stream.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfStream contentStream;

	/// <summary>
	/// Fallback for GetResources when the form has no resource dictionary, so callers get a
	/// dictionary instead of null.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfResourceDictionary emptyResources = CreateEmptyResources();

	/// <summary>
	/// Filled on the first GetFont call and returned from then on; SetSuspended saves and restores
	/// it around its font swap.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontDescriptor2 cachedFont;

	/// <summary>
	/// Replaced only through SetFillBrush, which reports whether the value changed; ApplyStyle
	/// copies it into the layout fill.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Brush6 fillBrush;

	/// <summary>
	/// Replaced only through SetStrokeBrush; ApplyStyle copies it into the layout outline.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Brush6 strokeBrush;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool suspended;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal Brush6 FillBrush => fillBrush;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal Brush6 StrokeBrush => strokeBrush;

	internal TextRunFormat(PdfDocument document, ShapeElementBase shapeElement)
		: base(document, null)
	{
		element = shapeElement;
		// Tool items fall back to the form's string entry when the element itself has no
		// foreground.
		PdfString foreground = element.GetForeground() ?? ((element is ToolItemBase) ? Resource.GetAcroForm().GetStringEntry() : null);
		// Without a foreground the format keeps its defaults and contentStream stays null.
		if (foreground == null)
		{
			return;
		}
		// The foreground bytes are copied into a new stream so they can be parsed as content
		// below.
		PdfStream content = PdfStream.Create();
		System.IO.Stream stream = content.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default);
		try
		{
			ByteSegment bytes = foreground.__n93dc68627e8dd21cc28aca15();
			stream.Write(bytes.bejw, bytes.beju, bytes.bejy());
		}
		finally
		{
			if (stream != null)
			{
				((System.IDisposable)stream).Dispose();
			}
		}
		// Assigned before the ebv.ardj call, which receives this object; the jgb member below
		// returns this field as the content node.
		contentStream = content;
		PdfContentWriter writer = new PdfContentWriter(document, GetResources());
		try
		{
			// Parsing fills the writer's state; its style and current matrix then become this
			// format's Style and transform.
			ebv.ardj(this, writer, new ProgressBridge(null, null, false), null, InvalidValueMode.ReportInvalid);
			Style = writer.GetStyleOrDefault();
			transform = writer.CurrentMatrix();
		}
		finally
		{
			((System.IDisposable)writer).Dispose();
		}
		document.auac.bpxl();
	}

	public ColorSpecification2 GetPaint()
	{
		PaintMode mode = Style.bdal().aijf();
		// Fill wins over stroke: with both flags set the fill color is returned, and with neither
		// a default color specification.
		if (FlagHelper.bexg(mode, FillRule2.Fill))
		{
			return Style.bdah().asql();
		}
		if (FlagHelper.bexg(mode, FillRule2.Stroke))
		{
			return Style.bdaj().bfzu();
		}
		return default(ColorSpecification2);
	}

	public bool SetPaint(ColorSpecification2 color)
	{
		PaintMode mode = Style.bdal().aijf();
		bool result = false;
		// Both branches are tried, so with both flags set the color goes to fill and stroke; the
		// appearance is rebuilt once if either changed.
		if (FlagHelper.bexg(mode, FillRule2.Fill) && GraphicsStateExtensions.SetFillPaint(this, color, true))
		{
			result = true;
		}
		if (FlagHelper.bexg(mode, FillRule2.Stroke) && GraphicsStateExtensions.SetStrokePaint(this, color, true))
		{
			result = true;
		}
		if (result)
		{
			UpdateAppearance();
		}
		return result;
	}

	public ColorSpecification2 GetStrokePaint()
	{
		return Style.bdaj().bfzu();
	}

	public bool SetStrokePaint(ColorSpecification2 color)
	{
		if (GraphicsStateExtensions.SetStrokePaint(this, color, true))
		{
			UpdateAppearance();
			return true;
		}
		return false;
	}

	public double GetFontSize()
	{
		double size = Style.bdal().aijd();
		// NaN means the style has no size, and the element default from ShapeElementBase.moe is
		// used instead.
		if (!double.IsNaN(size))
		{
			return size;
		}
		return ShapeElementBase.moe();
	}

	public bool SetFontSize(double size)
	{
		// Sizes for which NumericValue.ValidateDouble gives a negative value are rejected before
		// any state changes.
		if (NumericValue.ValidateDouble(size) < 0.0)
		{
			throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1060954622), (object)size, StringTable.bvwc(-1060900555));
		}
		// With a font already in the style only the size changes; otherwise the element's default
		// font is applied together with the new size.
		if (Style.bdal().aijb() != null) {
			if (GraphicsStateExtensions.SetTextFont(this, Style.bdal().aijb(), size, true)) {
				UpdateAppearance();
				return true;
			}

			return false;
		} else {
		if (ApplyFont(element.__n4ba6c568c66551ab2feebc63(), size))
		{
			UpdateAppearance();
			return true;
		}
		return false;
		}
	}

	public FontDescriptor2 GetFont()
	{
		// Once cached, the font is returned without consulting Style again.
		if (cachedFont != null) {
			return cachedFont;
		}

		FontBase fontBase = Style.bdal().aijb();
		if (fontBase == null) {
			cachedFont = element.__n4ba6c568c66551ab2feebc63();
		} else {
			// Bold simulation follows the Style.bdar flag and italic simulation follows a y skew
			// in the captured matrix; both can be set together.
			jgm simulation = jgm.None;
			if (Style.bdar()) {
				simulation |= jgm.BoldSimulation;
			}
			if (transform.HasYSkew()) {
				simulation |= jgm.ItalicSimulation;
			}
			cachedFont = fontBase.MeasureText(simulation, true, DocumentPartKind.Kern);
		}

		return cachedFont;
	}

	public bool SetFont(FontDescriptor2 font)
	{
		Guard2.NotNull(font, StringTable.bvwc(-1060739002));
		// Keeps the style's size, or the element default when it is NaN, so changing only the font
		// does not reset the size.
		double size = Style.bdal().aijd();
		if (ApplyFont(font, double.IsNaN(size) ? ShapeElementBase.moe() : size))
		{
			UpdateAppearance();
			return true;
		}
		return false;
	}

	public Brush3 GetFontAndSize()
	{
		return new Brush3(GetFontSize(), GetFont());
	}

	public bool ApplyFont(Brush3 font)
	{
		Guard2.NotNull(font, StringTable.bvwc(-1060739002));
		if (ApplyFont(font.wth(), font.wti()))
		{
			UpdateAppearance();
			return true;
		}
		return false;
	}

	public TextAlignment GetAlignment()
	{
		// Alignment is stored as the element's width hint: 0 left, 1 center, 2 right; a missing
		// hint or any other number reads as Left.
		int valueOrDefault = (element.GetWidthHint() ?? ((element is ToolItemBase) ? Resource.GetAcroForm().afye() : null)).GetValueOrDefault();
		return valueOrDefault switch {
			0 => TextAlignment.Left,
			1 => TextAlignment.Center,
			2 => TextAlignment.Right,
			_ => TextAlignment.Left,
		};
	}

	public bool SetAlignment(TextAlignment alignment)
	{
		// Writes the width hint only when it differs from the current alignment, and does not call
		// UpdateAppearance.
		if (alignment != GetAlignment())
		{
			int value = alignment switch {
				TextAlignment.Left => 0,
				TextAlignment.Center => 1,
				TextAlignment.Right => 2,
				_ => throw new System.ArgumentException(StringTable.bvwc(-1060954603), StringTable.bvwc(-1060954179)),
			};
			element.SetWidthHint(value);
			return true;
		}
		return false;
	}

	internal double GetPaintOpacity()
	{
		PaintMode mode = Style.bdal().aijf();
		// Same fill-before-stroke choice as GetPaint; NaN when neither flag is set.
		if (FlagHelper.bexg(mode, FillRule2.Fill))
		{
			return Style.bdah().asqj();
		}
		if (FlagHelper.bexg(mode, FillRule2.Stroke))
		{
			return Style.bdaj().bfzs();
		}
		return double.NaN;
	}

	internal bool SetPaintOpacity(double opacity)
	{
		// The range is inclusive: 0 and 1 are accepted, 1.5 throws.
		if (opacity < 0.0 || opacity > 1.0)
		{
			throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1060954192), (object)opacity, RangeFormatter.bqkw(0, 1));
		}
		PaintMode mode = Style.bdal().aijf();
		bool result = false;
		if (FlagHelper.bexg(mode, FillRule2.Fill) && GraphicsStateExtensions.SetFillAlpha(this, opacity, true))
		{
			result = true;
		}
		if (FlagHelper.bexg(mode, FillRule2.Stroke) && GraphicsStateExtensions.SetStrokeAlpha(this, opacity, true))
		{
			result = true;
		}
		if (result)
		{
			UpdateAppearance();
		}
		return result;
	}

	internal bool SetFillBrush(Brush6 brush)
	{
		// Brush6.asrf compares the old and new brush; the field is replaced and true returned only
		// when they differ, with no appearance rebuild.
		if (!Brush6.asrf(fillBrush, brush))
		{
			fillBrush = brush;
			return true;
		}
		return false;
	}

	internal bool SetStrokeBrush(Brush6 brush)
	{
		if (!Brush6.asrf(strokeBrush, brush))
		{
			strokeBrush = brush;
			return true;
		}
		return false;
	}

	internal bool GetSuspended()
	{
		return suspended;
	}

	internal void SetSuspended(bool value)
	{
		if (suspended == value)
		{
			return;
		}

		// suspended is held false while fonts are swapped and takes the requested value only at
		// the end.
		suspended = false;
		// Suspending applies the element default font but puts the previously cached font back
		// into cachedFont; resuming reapplies that cached font.
		if (value) {
			if (cachedFont != null) {
				FontDescriptor2 font = cachedFont;
				SetFont(element.__n4ba6c568c66551ab2feebc63());
				cachedFont = font;
			}
		} else if (cachedFont != null) {
			SetFont(cachedFont);
		}

		suspended = value;
	}

	internal Padding GetInsets()
	{
		double width = element.mpk();
		if (width > 0.0)
		{
			// Horizontal insets are twice the width, or four times for outer and inner shadow
			// styles; vertical insets equal the width. Example: width 1.5 with a shadow gives 6,
			// 1.5, 6, 1.5.
			return element.mpm() switch
			{
				BorderStyle.OuterShadow => new Padding(width * 4.0, width, width * 4.0, width), 
				BorderStyle.InnerShadow => new Padding(width * 4.0, width, width * 4.0, width), 
				_ => new Padding(width * 2.0, width, width * 2.0, width), 
			};
		}
		// A zero or negative width gives no insets.
		return new Padding(0.0);
	}

	private static string GetFontName(FontBase2 font)
	{
		string text = font.GetFamilyName();
		// Without a family name, a TextStyle's name is used with a fixed substring removed and a
		// suffix added for bold, italic or bold italic simulation; no simulation leaves it
		// unchanged.
		if (text == null && font is TextStyle style)
		{
			text = style.bspc()?.wjg();
			if (text != null)
			{
				text = text.Replace(StringTable.bvwc(-1060707010), string.Empty);
				jgm simulation = style.bspf();
				text = simulation switch {
					jgm.BoldSimulation => text + StringTable.bvwc(-1060954229),
					jgm.ItalicSimulation => text + StringTable.bvwc(-1060954209),
					jgm.BoldItalicSimulation => text + StringTable.bvwc(-1060954131),
					_ => text,
				};
			}
		}
		return text;
	}

	private void UpdateAppearance()
	{
		// Makes sure the style has a font before text is written, using the element default font
		// and the current or default size.
		if (Style.bdal().aijb() == null)
		{
			ApplyFont(element.__n4ba6c568c66551ab2feebc63(), double.IsNaN(Style.bdal().aijd()) ? ShapeElementBase.moe() : Style.bdal().aijd());
		}
		if (contentStream == null)
		{
			contentStream = PdfStream.Create();
		}
		AcroFormField field = Resource.GetAcroForm();
		PdfResourceDictionary resources = field.afxy();
		// A missing dictionary is created on the form; one that has entries and can be split is
		// replaced there by the dictionary TrySplit returns, before anything is written into it.
		if (resources == null)
		{
			field.SetDictionaryEntry(resources = PdfResourceDictionary.Create(false));
		}
		else if (resources.HasEntries() && resources.TrySplit(out var split))
		{
			field.SetDictionaryEntry(resources = split);
		}
		TextRunFormat owner = this;
		TextFormatOptions options = new TextFormatOptions();
		options.SetLineBreak(' ');
		options.SetBufferSize(int.MaxValue);
		ContentWriterAdapter adapter = new ContentWriterAdapter(new ContentStreamWriter(owner, new System.IO.MemoryStream(), options), resources);
		try
		{
			// Style is passed by ref, so processing can update this format's Style in place, using
			// the captured transform and the resources' annotations.
			new MappedProcessor(adapter, true, resources.GetAnnotations(), Resource).Process(ref Style, transform);
		}
		finally
		{
			((System.IDisposable)adapter).Dispose();
		}
		PdfString appearance = null;
		// The content stream is read back decoded and stored on the element as a literal string,
		// which becomes the new foreground.
		if (contentStream != null)
		{
			System.IO.Stream stream = contentStream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default);
			try
			{
				appearance = PdfString.brfa(StringEncoding.Literal, new ByteSegment(StreamHelper.rvb(stream, true).ToArray()));
			}
			finally
			{
				if (stream != null)
				{
					((System.IDisposable)stream).Dispose();
				}
			}
		}
		element.SetForeground(appearance);
		Resource.auac.bpxl();
	}

	public override string ToString()
	{
		// Same foreground lookup as the constructor; an empty string when there is none.
		PdfString foreground = element.GetForeground() ?? ((element is ToolItemBase) ? Resource.GetAcroForm().GetStringEntry() : null);
		if (foreground == null)
		{
			return string.Empty;
		}
		return foreground.ToString();
	}

	internal void ApplyStyle(TextLayout layout)
	{
		layout.SetCharacterFormat(GetPaint());
		double size = GetFontSize();
		// A zero size falls back to the element default, and to 12 if that is zero too. Example: a
		// style size of NaN gives the default through GetFontSize; if that default is 0, the
		// layout gets 12.
		if (size == 0.0)
		{
			size = ShapeElementBase.moe();
		}
		if (size == 0.0)
		{
			size = 12.0;
		}
		layout.SetFontSize(size);
		layout.SetFont(GetFont());
		// Tracking receives the paint opacity, which is NaN when neither the fill nor the stroke
		// flag is set.
		layout.SetTracking(GetPaintOpacity());
		layout.Fill = FillBrush;
		layout.Outline = StrokeBrush;
	}

	private static PdfResourceDictionary CreateEmptyResources()
	{
		PdfResourceDictionary resources = PdfResourceDictionary.Create(false);
		resources.__nceedd0e8e47e185f70559824();
		return resources;
	}

	private PdfResourceDictionary GetResources()
	{
		return Resource.GetAcroForm().afxy() ?? emptyResources;
	}

	/// <summary>
	/// Resources come from the form or the shared empty dictionary, as in GetResources.
	/// </summary>
	PdfResourceDictionary FallbackBrush.__nf98d9e2831beddb1be2c047e()
	{
		return GetResources();
	}

	/// <summary>
	/// Exposes contentStream as the content node; the matching setter below ignores its argument.
	/// </summary>
	DataNode2 jgb.__n8ebc5113a68f9ad1d30e21a2()
	{
		return contentStream;
	}

	void jgb.__nac5fdbe859456395f58d9918(DataNode2 node)
	{
	}

	bool jgb.__n963f553ce857f6985b2e312b()
	{
		return true;
	}

	bool jgb.__nc6189a56e6ab96194a3dfa6c()
	{
		return false;
	}

	bool jgb.__n774f8bb7b31c9807f4a959b4()
	{
		return true;
	}

	bool jgb.__n7b047bbc8cac2e80421c328d()
	{
		return true;
	}

	PdfDocument jgb.__nad47f55cc4c8fab9f0171954()
	{
		return Resource;
	}

	/// <summary>
	/// Fixed answers: explicit mode, and no image context, form instance or cell.
	/// </summary>
	ImplicitMode jgb.__na7ec67d10d5b03f76052bfb7()
	{
		return ImplicitMode.Explicit;
	}

	ImageContext jgb.__n420947751093a79a739ebbb8()
	{
		return null;
	}

	FormInstance jgb.__nfbf11e0735b0cfea2ff97dc4()
	{
		return null;
	}

	Cell jgb.__n1ac6f579494279e4e092e863()
	{
		return null;
	}

	void jgb.__n177532481ff7d89eb1e027f6(PdfResourceDictionary resources)
	{
	}
}
