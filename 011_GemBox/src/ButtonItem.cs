/// <summary>
/// Exposes a button's appearance settings as get and set pairs that forward to inherited storage,
/// plus caption text and icon forms kept per jlj state. BuildStateVisuals computes one size and one
/// transform from the stored bounds and the weight, then draws the normal, rollover and down states
/// with them. RenderState builds a form for one state, prepares its background area, lays out the
/// text and the icon, and passes the result on with the state. CreateVisual turns an image into an
/// icon form for a single state.
/// </summary>
internal sealed class ButtonItem : ToolItemBase
{
	internal ButtonItem(jau snapshot)
		: base((FieldSnapshot)snapshot)
	{
	}

	public double GetScale()
	{
		return mpk();
	}

	public void SetScale(double value)
	{
		mpl(value);
	}

	public BorderStyle GetBorder()
	{
		return mpm();
	}

	public void SetBorder(BorderStyle value)
	{
		mpn(value);
	}

	public CellValue GetPadding()
	{
		return mpo();
	}

	public void SetPadding(CellValue value)
	{
		mpp(value);
	}

	public ColorSpecification2? GetMinSize()
	{
		return mpw();
	}

	public void SetMinSize(ColorSpecification2? value)
	{
		mpx(value);
	}

	public ColorSpecification2? GetMaxSize()
	{
		return mpy();
	}

	public void SetMaxSize(ColorSpecification2? value)
	{
		mpz(value);
	}

	public ColorSpecification2 GetAlignment()
	{
		return mqo();
	}

	public void SetAlignment(ColorSpecification2 value)
	{
		mqp(value);
	}

	public double GetSpacing()
	{
		return mqq();
	}

	public void SetSpacing(double value)
	{
		mqr(value);
	}

	public FontDescriptor2 GetMargin()
	{
		return mqs();
	}

	public void SetMargin(FontDescriptor2 value)
	{
		mqt(value);
	}

	internal Brush3 GetTextStyle()
	{
		return mqu();
	}

	internal void SetTextStyle(Brush3 value)
	{
		mqv(value);
	}

	public ButtonContentLayout GetDisplayMode()
	{
		return mqm();
	}

	public void SetDisplayMode(ButtonContentLayout value)
	{
		mqn(value);
	}

	public ResizeRule GetLayoutMode()
	{
		return mqe();
	}

	public void SetLayoutMode(ResizeRule value)
	{
		mqf(value);
	}

	public bool IsEnabled()
	{
		return mqg();
	}

	public void SetEnabled(bool value)
	{
		mqh(value);
	}

	public bool IsChecked()
	{
		return mqi();
	}

	public void SetChecked(bool value)
	{
		mqj(value);
	}

	public Point4 GetOffset()
	{
		return mqk();
	}

	public void SetOffset(Point4 value)
	{
		mql(value);
	}

	public string Text
	{
		get
		{
			// A state with no stored caption gives null, not an empty string.
			return mqa(jlj.Normal)?.ToString();
		}
		set
		{
			mqb(jlj.Normal, PdfString.brfb(value));
		}
	}

	public FormField Visual
	{
		get
		{
			return mqc(jlj.Normal);
		}
		set
		{
			mqd(jlj.Normal, value);
		}
	}

	public string GetStateText(jlj state)
	{
		return mqa(state)?.ToString();
	}

	public void SetStateText(jlj state, string text)
	{
		mqb(state, PdfString.brfb(text));
	}

	public FormField GetStateVisual(jlj state)
	{
		return mqc(state);
	}

	public void SetStateVisual(jlj state, FormField visual)
	{
		mqd(state, visual);
	}

	/// <summary>
	/// The image must not be null. The form is exactly the image's size with the image drawn at the
	/// origin. It is stored as the state's icon through SetStateVisual and also returned.
	/// </summary>
	public FormField CreateVisual(PdfImage image, jlj state)
	{
		Guard2.NotNull(image, StringTable.bvwc(-1060739002));
		FormField result = new FormField(cfam, new Size3(image.mif(), image.mih()));
		result.FieldWidget.budg();
		result.FieldWidget.wau(image, new Point4(0.0, 0.0));
		result.FieldWidget.budh(false, false);
		SetStateVisual(state, result);
		return result;
	}

	private protected override void BuildStateVisuals()
	{
		msa();
		PdfDocument document = this.cfam;
		Size3 size;
		AffineTransform2 transform;
		BoundingBox3 bounds = moa().bnfi();
		// The weight is normalised to an angle before size and transform are derived. All three
		// states share that size and transform, so their appearances match in dimensions and
		// rotation.
		int angle = AffineTransform2.NormalizeAngle(GetWeight());
		size = Size3.bzci(bounds.Size(), angle, 1.0);
		transform = AffineTransform2.CreateRotationInverse(angle, bounds);
		RenderState(jlj.Normal, document, size, transform);
		RenderState(jlj.Rollover, document, size, transform);
		RenderState(jlj.Down, document, size, transform);
	}

	private void RenderState(jlj state, PdfDocument document, Size3 size, AffineTransform2 transform)
	{
		string text = GetStateText(state);
		FormField icon = GetStateVisual(state);
		// A state whose value is 0 is always drawn. Any other state with neither text nor icon is
		// skipped, and nothing is passed on for it.
		if (string.IsNullOrEmpty(text) && icon == null && (int)state != 0)
		{
			return;
		}
		FormField field = new FormField(document, size);
		field.SetMatrix(transform);
		FormField visual = field;
		ChildGroup widget = visual.FieldWidget;
		widget.budg();
		mrt(widget, size, GetMaxSize(), mop(), false);
		ChildGroup target = widget;
		Size3 area = size;
		ColorSpecification2? minSize = GetMinSize();
		double scale = GetScale();
		BorderStyle border = GetBorder();
		CellValue padding = GetPadding();
		double outerSpacing = mor();
		ColorSpecification2? maxSize = GetMaxSize();
		// When no maximum size is set, ColorConstants.bonl is used in its place.
		mru(target, area, minSize, scale, border, padding, outerSpacing, maxSize.HasValue ? maxSize.GetValueOrDefault() : ColorConstants.bonl, false);
		ButtonContentLayout layoutMode = GetDisplayMode();
		// IconOnly never builds a text layout, and an empty caption also gives null, so the layout
		// step below may receive no text.
		TextLayout textLayout = ((layoutMode == ButtonContentLayout.IconOnly) ? null : CreateTextLayout(text));
		// The finally block disposes the text layout even if layout throws.
		try
		{
			// mrz may replace the display mode based on the text and icon actually present. The
			// replaced mode then drives both the mode passed on and the padding and alignment
			// chosen below.
			layoutMode = mrz(layoutMode, textLayout, icon);
			ChildGroup group = widget;
			Size3 layoutArea = size;
			TextLayout layout = textLayout;
			FormField iconField = icon;
			ButtonContentLayout mode = layoutMode;
			double fixedWidth = double.NaN;
			Padding textPadding = mre(false);
			bool isChecked = IsChecked();
			Padding iconPadding;
			// A checked button gets zero padding. Otherwise the padding depends on mode and scale,
			// so TextAboveIcon at scale 2 gives 0, 1, 0, 1.5.
			if (!IsChecked())
			{
				iconPadding = GetTextPadding(layoutMode, GetScale());
			}
			else
			{
				iconPadding = default(Padding);
			}
			// A non-zero spacing selects resize rule 3 and a zero spacing selects rule 0.
			mrw(group, layoutArea, layout, iconField, mode, fixedWidth, textPadding, isChecked, iconPadding, (ResizeRule)((GetSpacing() != 0.0) ? 3 : 0), true, GetTextAlignment(layoutMode), AnnotationDictionary.cauk, default(Point4), default(Padding), GetLayoutMode(), IsEnabled(), GetOffset(), GetOffset(), default(Point4));
		}
		finally
		{
			textLayout?.Dispose();
		}
		widget.budh(false, false);
		mrl(state, eus.awcf, visual);
	}

	/// <summary>
	/// Returns null for null or empty text. Otherwise the layout is configured through moc().rmo
	/// before the text is appended, and the caller must dispose it.
	/// </summary>
	private TextLayout CreateTextLayout(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		TextLayout layout = new TextLayout();
		moc().rmo(layout);
		layout.AppendText(text);
		return layout;
	}

	/// <summary>
	/// Offsets grow linearly with scale, so TextRightOfIcon at scale 2 gives 3, 0, -1, 0. IconOnly,
	/// TextOverIcon and unlisted modes get zero padding.
	/// </summary>
	private static Padding GetTextPadding(ButtonContentLayout mode, double scale)
	{
		return mode switch
		{
			ButtonContentLayout.IconOnly => default(Padding), 
			ButtonContentLayout.TextBelowIcon => new Padding(0.0, scale, 0.0, 0.0), 
			ButtonContentLayout.TextAboveIcon => new Padding(0.0, 0.5 * scale, 0.0, 0.75 * scale), 
			ButtonContentLayout.TextRightOfIcon => new Padding(1.5 * scale, 0.0, -0.5 * scale, 0.0), 
			ButtonContentLayout.TextLeftOfIcon => new Padding(0.5 * scale, 0.0, 0.5 * scale, 0.0), 
			ButtonContentLayout.TextOverIcon => default(Padding), 
			_ => default(Padding), 
		};
	}

	/// <summary>
	/// Anchors the text by fractions of the area: below the icon uses 0.5, 0 and above it uses 0.5,
	/// 1. TextOverIcon and unlisted modes fall back to AnnotationDictionary.cauk, while IconOnly
	/// gets the zero point.
	/// </summary>
	private static Point4 GetTextAlignment(ButtonContentLayout mode)
	{
		return mode switch
		{
			ButtonContentLayout.IconOnly => default(Point4), 
			ButtonContentLayout.TextBelowIcon => new Point4(0.5, 0.0), 
			ButtonContentLayout.TextAboveIcon => new Point4(0.5, 1.0), 
			ButtonContentLayout.TextRightOfIcon => new Point4(1.0, 0.5), 
			ButtonContentLayout.TextLeftOfIcon => new Point4(0.0, 0.5), 
			ButtonContentLayout.TextOverIcon => AnnotationDictionary.cauk, 
			_ => AnnotationDictionary.cauk, 
		};
	}
}
