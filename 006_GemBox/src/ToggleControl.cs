/*
 * Builds and edits the appearance of a check box or radio button widget bound to a ButtonField.
 * Most accessors forward to base-class properties under other names, and Paint reads them back to
 * draw four form XObjects: pressed and normal, each for the on and off state. A radio button
 * showing the default radio glyph is drawn as circles with a dot; every other case goes through
 * CreateCheckAppearance, which draws either a cross or a text caption built by
 * CreateCaptionLayout. The on key is taken from the existing Normal appearance entries before they
 * are replaced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ToggleControl : ProxiedPropertyBase
{
	internal ToggleControl(ButtonField field) : base(field)
	{
	}

	/// <summary>
	/// Used by Paint as the on key when the Normal appearance has no key other than OffState.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Appearance DefaultOnState = new Appearance(Utf8Sequence.Intern(ResourceStrings.GetString(-1864719233)));

	/// <summary>
	/// Key of the off appearance; GetActiveKey treats any other key in the Normal entries as the on
	/// key.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly Appearance OffState = new Appearance(Utf8Sequence.Intern(ResourceStrings.GetString(-1864715938)));

	/// <summary>
	/// CreateCaptionLayout switches the layout to this font whenever the field's font has a
	/// different device font name.
	/// </summary>
	internal override FontDescriptor3 CreateFallbackAppearance()
	{
		return FontRegistry.GetFont(ResourceStrings.GetString(-1864713509));
	}

	public double GetBorderWidth2()
	{
		return this.GetBorderThickness();
	}

	public void SetBorderWidth2(double value)
	{
		this.SetBorderThickness(value);
	}

	public BorderDashStyle GetBorderStyle()
	{
		return this.GetBorderDashStyle();
	}

	public void SetBorderStyle(BorderDashStyle value)
	{
		this.SetBorderDashStyle(value);
	}

	/// <summary>
	/// Forwards to the border cap property, which Paint hands to the drawing helpers as the dash
	/// pattern.
	/// </summary>
	public Weights GetDashStyle()
	{
		return this.GetBorderCap();
	}

	public void SetDashStyle(Weights value)
	{
		this.SetBorderCap(value);
	}

	public ColorValue4? GetBorderColor2()
	{
		return this.GetBorderColor();
	}

	public void SetBorderColor2(ColorValue4? value)
	{
		this.SetBorderColor(value);
	}

	public ColorValue4? GetFillColor4()
	{
		return this.GetBackgroundColor();
	}

	public void SetFillColor(ColorValue4? value)
	{
		this.SetBackgroundColor(value);
	}

	public ColorValue4 GetCheckColor()
	{
		return this.GetFillColor();
	}

	public void SetCheckColor(ColorValue4 value)
	{
		// base. is needed: a ColorValue4 converts to ColorValue4?, so this.SetFillColor would bind
		// to the overload in this class and set the background instead.
		base.SetFillColor(value);
	}

	public double GetSpacing()
	{
		// Forwards to the font size; in CreateCheckAppearance a size of zero selects
		// HighlightMode2.Always instead of Never for the caption.
		return this.GetFontSize();
	}

	public void SetSpacing(double value)
	{
		this.SetFontSize(value);
	}

	internal FontDescriptor3 GetFont3()
	{
		return this.GetFont();
	}

	private void SetFont3(FontDescriptor3 value)
	{
		this.SetFont(value);
	}

	public string GetGlyph()
	{
		// With no Normal caption stored, a default glyph is chosen by field kind, one resource
		// string for check boxes and another for radio buttons, and null otherwise; a stored
		// caption is decoded with the symbolic encoding.
		ByteSequence caption = this.GetStateCaption(AppearanceState.Normal);
		if (caption == null)
		{
			ControlKind kind = this.GetSourceNode().GetFieldReference();
			if (kind == ControlKind.CheckBox)
			{
				return ResourceStrings.GetString(-1864719251);
			}

			if (kind == ControlKind.RadioButton)
			{
				return ResourceStrings.GetString(-1864719258);
			}

			return null;
		}

		return EncodingExtensions.Decode(EncodingTables.GetSymbolicEncoding(), caption.GetSegment());
	}

	public void SetCaption(string value)
	{
		ArgumentValidator.ThrowIfNull(value, ResourceStrings.GetString(-1865273197));

		FontEncoding encoding = EncodingTables.GetSymbolicEncoding();
		// Text the symbolic encoding can represent is stored as literal encoded bytes; anything
		// else goes through ByteSequence.Parse.
		ByteSequence caption = encoding.CanEncode(value.AsSpan())
			? ByteSequence.FromBytes(StringEncodingKind.Literal, EncodingExtensions.Encode(encoding, value.AsSpan()))
			: ByteSequence.Parse(value);

		this.SetStateCaption(AppearanceState.Normal, caption);
	}

	internal Appearance GetActiveKey()
	{
		// Returns the first Normal appearance key that is not OffState, in the dictionary's
		// enumeration order, or Appearance.Empty when there is none.
		foreach (KeyValuePair<Appearance, FormXObject> entry in this.GetAppearance(AppearanceState.Normal))
		{
			if (OffState != entry.Key)
			{
				return entry.Key;
			}
		}

		return Appearance.Empty;
	}

	internal void SetActiveKey(Appearance value)
	{
		Appearance current = this.GetActiveKey();
		// With no current on key nothing is renamed, so this cannot create an on state.
		if (!current.IsEmpty())
		{
			this.RenameAppearanceState(current, value);
		}
	}

	/// <inheritdoc/>
	private protected override void Paint()
	{
		// Read before the new forms are stored below, so an on key already present in the Normal
		// entries is reused rather than replaced by the default.
		Appearance onState = this.GetActiveKey();
		if (onState.IsEmpty())
		{
			onState = DefaultOnState;
		}

		this.ClearResources();

		PdfDocument2 document = this.PageContext;
		BoundingBox2 rectangle = this.GetPage().GetRectangle();
		// The form size is the rectangle size adjusted for the normalized rotation at scale 1, and
		// the same rotation later sets each form's media box transform.
		int rotation = Matrix.NormalizeRotation(this.ReadIndex());
		PageDimensions size = PageDimensions.ApplyRotationAndScale(rectangle.GetSize(), rotation, 1d);

		ColorValue4? backgroundColor = this.GetFillColor4();
		ColorValue4? borderColor = this.GetBorderColor2();
		double borderWidth = this.GetBorderWidth2();
		double backgroundOpacity = this.GetStrokeOpacity();
		double borderOpacity = this.GetFillOpacity();
		BorderDashStyle borderStyle = this.GetBorderStyle();
		Weights dashPattern = this.GetDashStyle();
		ColorValue4 checkColor = this.GetCheckColor();
		string glyph = this.GetGlyph();

		Point2D center = new Point2D(size.Width() / 2d, size.Height() / 2d);
		// The radius is half the smaller side: a 20 by 12 form gives center (10, 6) and radius 6.
		double radius = Math.Min(center.X(), center.Y());

		FormXObject downOn, downOff, normalOn, normalOff;

		// Only a radio button showing the default radio glyph gets circles; a radio button with
		// any other glyph is drawn like a check box.
		if (glyph == ResourceStrings.GetString(-1864719258) && this.GetSourceNode().GetFieldReference() == ControlKind.RadioButton)
		{
			downOn = CreateRadioAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, true, true);
			downOff = CreateRadioAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, false, true);
			normalOn = CreateRadioAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, true, false);
			normalOff = CreateRadioAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, false, false);
		}
		else
		{
			double fontSize = this.GetSpacing();
			BoundingBox6 inset = this.GetBorderInset(false);

			// The layout may be null, which makes CreateCheckAppearance draw a cross; using
			// accepts null and disposes the layout once all four forms are built.
			using (TextLayout layout = this.CreateCaptionLayout(glyph))
			{
				// Content shift applies only to a beveled check box, and only the pressed on form
				// receives it.
				bool shiftContent = borderStyle == BorderDashStyle.Beveled && this.GetSourceNode().GetFieldReference() == ControlKind.CheckBox;

				downOn = CreateCheckAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, fontSize, inset, layout, true, true, shiftContent);
				downOff = CreateCheckAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, fontSize, inset, layout, false, true, false);
				normalOn = CreateCheckAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, fontSize, inset, layout, true, false, false);
				normalOff = CreateCheckAppearance(document, size, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity, checkColor, fontSize, inset, layout, false, false, false);
			}
		}

		if (rotation != 0)
		{
			Matrix transform = Matrix.CreateRotation(rotation, rectangle);
			downOn.SetMediaBox(transform);
			downOff.SetMediaBox(transform);
			normalOn.SetMediaBox(transform);
			normalOff.SetMediaBox(transform);
		}

		// Each of the Down and Normal states gets two entries, keyed by the on key and by
		// OffState.
		this.SetAppearance(AppearanceState.Down, new KeyValuePair<Appearance, FormXObject>[]
		{
			new KeyValuePair<Appearance, FormXObject>(onState, downOn),
			new KeyValuePair<Appearance, FormXObject>(OffState, downOff),
		});

		this.SetAppearance(AppearanceState.Normal, new KeyValuePair<Appearance, FormXObject>[]
		{
			new KeyValuePair<Appearance, FormXObject>(onState, normalOn),
			new KeyValuePair<Appearance, FormXObject>(OffState, normalOff),
		});
	}

	private TextLayout CreateCaptionLayout(string glyph)
	{
		// Returns null, so no text is drawn, for the default radio glyph on a radio button, for a
		// second fixed glyph, and for a null or empty glyph.
		if (glyph == ResourceStrings.GetString(-1864719258) && this.GetSourceNode().GetFieldReference() == ControlKind.RadioButton
			|| glyph == ResourceStrings.GetString(-1864719276)
			|| string.IsNullOrEmpty(glyph))
		{
			return null;
		}

		TextLayout layout = new TextLayout();
		this.GetAppearanceCache().ApplyTo(layout);

		// A null font also takes this branch, because the null-conditional yields null, which
		// differs from the fallback name.
		if (this.GetFont()?.DeviceFontName != ResourceStrings.GetString(-1864713509))
		{
			layout.SetFontFamily(this.CreateFallbackAppearance());
		}

		layout.AddText(glyph);
		return layout;
	}

	/// <summary>
	/// Draws the rectangular background and border, then, for the on state only, either a cross of
	/// two diagonals or the caption placed at the center points inside the inset box.
	/// </summary>
	private static FormXObject CreateCheckAppearance(PdfDocument2 document, PageDimensions size, Point2D center, double radius,
		ColorValue4? backgroundColor, double backgroundOpacity, ColorValue4? borderColor, double borderWidth,
		BorderDashStyle borderStyle, Weights dashPattern, double borderOpacity, ColorValue4 checkColor,
		double fontSize, BoundingBox6 inset, TextLayout layout, bool isOn, bool isDown, bool shiftContent)
	{
		FormXObject appearance = new FormXObject(document, size);
		ContentStream2 content = appearance.Annotations;
		content.BeginContent();

		// Pressed forms pass the darken flag to the background, except with beveled and underlined
		// borders.
		AnnotationBase2.DrawBorder(content, size, backgroundColor, backgroundOpacity,
			isDown && borderStyle != BorderDashStyle.Beveled && borderStyle != BorderDashStyle.Underlined);
		AnnotationBase2.DrawBorderStyle(content, size, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity,
			backgroundColor ?? StandardColors.White, isDown);

		if (isOn)
		{
			if (layout == null)
			{
				if (shiftContent)
				{
					AnnotationBase2.ClipContent(content, size, inset);
					// Moves the center by plus and minus the border width, the same offset the
					// caption branch uses.
					center = new Point2D(center.X() + borderWidth, center.Y() - borderWidth);
				}

				// Half the cross width: radius minus the border width, doubled for beveled or
				// inset, minus 1, never below 0; radius 6 with a 1-wide solid border gives 4,
				// beveled gives 3.
				double halfSize = Math.Max(radius - borderWidth * (borderStyle == BorderDashStyle.Beveled || borderStyle == BorderDashStyle.Inset ? 2 : 1) - 1d, 0d);

				ShapePath cross = content.GetShapes().AddPath(new List<PathShape2>(2)
				{
					new PathShape2(new Point2D(center.X() - halfSize, center.Y() - halfSize), new Point2D(center.X() + halfSize, center.Y() + halfSize)),
					new PathShape2(new Point2D(center.X() + halfSize, center.Y() - halfSize), new Point2D(center.X() - halfSize, center.Y() + halfSize)),
				}, PaintTarget.Stroke);
				cross.SetStrokeColor(checkColor);
				cross.SetStrokeWidth(1d);
			}
			else
			{
				AnnotationBase2.DrawIconAndCaption(content, size, layout, null, CaptionLayout.CaptionOnly, double.NaN, inset, false,
					default(BoundingBox6), fontSize != 0d ? HighlightMode2.Never : HighlightMode2.Always, true,
					WidgetAnnotation.CenterPoint, WidgetAnnotation.CenterPoint,
					shiftContent ? new Point2D(borderWidth, -borderWidth) : default(Point2D),
					default(BoundingBox6), HighlightMode2.Always, false, default(Point2D), default(Point2D), default(Point2D));
			}
		}

		content.EndContent(false, false);
		return appearance;
	}

	/// <summary>
	/// Same structure as CreateCheckAppearance but round: a filled circle background, a circular
	/// border, and a filled dot for the on state.
	/// </summary>
	private static FormXObject CreateRadioAppearance(PdfDocument2 document, PageDimensions size, Point2D center, double radius,
		ColorValue4? backgroundColor, double backgroundOpacity, ColorValue4? borderColor, double borderWidth,
		BorderDashStyle borderStyle, Weights dashPattern, double borderOpacity, ColorValue4 checkColor, bool isOn, bool isDown)
	{
		FormXObject appearance = new FormXObject(document, size);
		ContentStream2 content = appearance.Annotations;
		content.BeginContent();

		DrawCircleBackground(content, center, radius, backgroundColor, backgroundOpacity, isDown && borderStyle != BorderDashStyle.Beveled);
		DrawCircleBorder(content, center, radius, borderColor, borderWidth, borderStyle, dashPattern, borderOpacity,
			backgroundColor ?? StandardColors.White, isDown);

		if (isOn)
		{
			// Dot radius: half of the radius minus the border width, doubled for beveled or inset,
			// never below 0; radius 6 with a 1-wide solid border gives 2.5.
			double dotRadius = Math.Max((radius - borderWidth * (borderStyle == BorderDashStyle.Beveled || borderStyle == BorderDashStyle.Inset ? 2 : 1)) / 2d, 0d);

			ShapePath dot = content.GetShapes().AddPath((PathData)null);
			dot.AddEllipse(center, new PageDimensions(dotRadius, dotRadius));
			dot.SetFilled(true);
			dot.SetFillColor(checkColor);
		}

		content.EndContent(false, false);
		return appearance;
	}

	/// <summary>
	/// Draws nothing when no color is set; pressed forms get a shade derived from the color instead
	/// of the color itself.
	/// </summary>
	private static void DrawCircleBackground(AnchoredShape shape, Point2D center, double radius, ColorValue4? color, double opacity, bool darken)
	{
		if (color.HasValue)
		{
			ShapePath circle = shape.GetShapes().AddPath((PathData)null);
			circle.AddEllipse(center, new PageDimensions(radius, radius));
			circle.SetFilled(true);

			if (darken)
			{
				// A color without RGB values is treated as white; the complement of each channel
				// goes in as C, M and Y with K fixed at 0.25, and the returned RGB is used.
				if (!color.GetValueOrDefault().TryGetRgb(out double red, out double green, out double blue))
				{
					red = green = blue = 1d;
				}

				DeviceCmykColorSpace.ConvertCmykDouble(1d - red, 1d - green, 1d - blue, 0.25, out red, out green, out blue);
				circle.SetFillColor(ColorValue4.Rgb(red, green, blue));
			}
			else
			{
				circle.SetFillColor(color.GetValueOrDefault());
			}

			circle.SetFillOpacity(opacity);
		}
	}

	private static void DrawCircleBorder(AnchoredShape shape, Point2D center, double radius, ColorValue4? borderColor, double borderWidth,
		BorderDashStyle borderStyle, Weights dashPattern, double opacity, ColorValue4 backgroundColor, bool isDown)
	{
		// Draws nothing unless the width is positive.
		if (borderWidth > 0d)
		{
			if (borderStyle == BorderDashStyle.Inset || borderStyle == BorderDashStyle.Beveled)
			{
				// For inset and beveled styles two arcs run between opposite points on the
				// 45-degree diagonal of a circle shrunk by 1.5 widths; radius 6 and width 1 give
				// arc radius 4.5 and offset about 3.18.
				double arcRadius = Math.Max(radius - borderWidth * 1.5, 0d);
				double offset = arcRadius / Math.Sqrt(2d);
				Point2D start = new Point2D(center.X() - offset, center.Y() - offset);
				Point2D end = new Point2D(center.X() + offset, center.Y() + offset);
				PageDimensions arcSize = new PageDimensions(arcRadius, arcRadius);

				ShapePath upperArc = shape.GetShapes().AddPath((PathData)null).AddPoint(start).AddArc(arcSize, end, true, false, 0d);
				upperArc.SetStroked(true);
				upperArc.SetStrokeWidth(borderWidth);
				upperArc.SetStrokeOpacity(opacity);

				// The two arcs differ only in the first AddArc flag, so each traces one side of
				// the diagonal.
				ShapePath lowerArc = shape.GetShapes().AddPath((PathData)null).AddPoint(start).AddArc(arcSize, end, false, false, 0d);
				lowerArc.SetStroked(true);
				lowerArc.SetStrokeWidth(borderWidth);
				lowerArc.SetStrokeOpacity(opacity);

				// Inset uses fixed grays, switching to black and white when pressed; beveled
				// derives a shade from the background and swaps which arc gets it when pressed.
				if (borderStyle == BorderDashStyle.Inset)
				{
					if (isDown)
					{
						upperArc.SetStrokeColor(StandardColors.Black);
						lowerArc.SetStrokeColor(StandardColors.White);
					}
					else
					{
						upperArc.SetStrokeColor(ColorValue4.Gray(0.5));
						lowerArc.SetStrokeColor(ColorValue4.Gray(0.75));
					}
				}
				else
				{
					if (!backgroundColor.TryGetRgb(out double red, out double green, out double blue))
					{
						red = green = blue = 1d;
					}

					DeviceCmykColorSpace.ConvertCmykDouble(1d - red, 1d - green, 1d - blue, 0.25, out red, out green, out blue);
					backgroundColor = ColorValue4.Rgb(red, green, blue);

					if (isDown)
					{
						lowerArc.SetStrokeColor(StandardColors.White);
						upperArc.SetStrokeColor(backgroundColor);
					}
					else
					{
						upperArc.SetStrokeColor(StandardColors.White);
						lowerArc.SetStrokeColor(backgroundColor);
					}
				}
			}

			if (borderColor.HasValue)
			{
				// The stroke is centered on radius minus half the width so its outer edge lies on
				// the radius; radius 6 and width 2 give 5.
				double circleRadius = Math.Max(radius - borderWidth / 2d, 0d);

				ShapePath circle = shape.GetShapes().AddPath((PathData)null);
				circle.AddEllipse(center, new PageDimensions(circleRadius, circleRadius));
				circle.SetStroked(true);
				circle.SetStrokeColor(borderColor.GetValueOrDefault());
				circle.SetStrokeWidth(borderWidth);

				if (borderStyle == BorderDashStyle.Dashed)
				{
					circle.SetDashPattern(dashPattern);
				}

				circle.SetStrokeOpacity(opacity);
			}
		}
	}
}
