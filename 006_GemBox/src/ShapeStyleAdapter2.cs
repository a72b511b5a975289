/*
 * Forwards shape-style accessors to base annotation members, several under other names: line width
 * is border thickness, shadow offset is opacity, margin is font size, and outline color is the
 * base color. Paint builds the normal appearance. It lays out the contents, scales the text or
 * resizes the annotation rectangle to fit, draws the frame and any callout line, places the text,
 * then writes the laid-out text back as plain and rich contents.
 */
using System;

internal sealed partial class ShapeStyleAdapter2 : AnnotationBase2
	{
	internal ShapeStyleAdapter2(AnnotationInfo info) : base(info.GetHost())
		{
		annotation = info;
		}

	/// <summary>
	/// The geometry's name is stored as the icon name, or cleared for None, and the annotation is
	/// marked dirty; an unchanged value does nothing.
	/// </summary>
	internal void SetGeometry(ShapeGeometry geometry)
		{
		if (geometry == GetGeometry())
			return;

		annotation.SetIconName(geometry != ShapeGeometry.None ? EnumConverter.ToName(geometry) : null);
		base.MarkDirty();
		}

	public double GetLineWidth() => base.GetBorderThickness();

	public void SetLineWidth(double value) => base.SetBorderThickness(value);

	public BorderDashStyle GetDashStyle() => base.GetBorderDashStyle();

	public void SetDashStyle(BorderDashStyle value) => base.SetBorderDashStyle(value);

	public Weights GetArrowStyle() => base.GetBorderCap();

	public void SetArrowStyle(Weights value) => base.SetBorderCap(value);

	public ColorValue4 GetFillColor3() => base.GetFillColor();

	public void SetFillColor2(ColorValue4 value) => base.SetFillColor(value);

	public double GetShadowOffset() => base.GetOpacity();

	/// <summary>
	/// The value goes to both fill and stroke opacity, and the annotation is marked dirty only when
	/// the appearance cache's UpdateOpacity returns true.
	/// </summary>
	public void SetShadowOffset(double value)
		{
		base.SetFillOpacity(value);
		base.SetStrokeOpacity(value);

		if (base.GetAppearanceCache().UpdateOpacity(value))
			base.MarkDirty();
		}

	public Nullable<ColorValue4> GetOutlineColor() => base.GetColor();

	public void SetOutlineColor(Nullable<ColorValue4> value) => base.SetColor(value);

	public ColorValue4 GetTextColor() => base.GetFillColor();

	public void SetTextColor(ColorValue4 value) => base.SetFillColor(value);

	public double GetMargin() => base.GetFontSize();

	public void SetMargin(double value) => base.SetFontSize(value);

	public FontDescriptor3 TextFrame
		{
		get => base.GetFont();
		set => base.SetFont(value);
		}

	public ParagraphAlignment GetTextAlignment() => base.GetTextPadding();

	public void SetTextAlignment(ParagraphAlignment value) => base.SetTextPadding(value);

	public StrokeSettings GetStartPoint() => base.CaptionPart;

	public void SetStartPoint(StrokeSettings value) => base.CaptionPart = value;

	public StrokeSettings GetEndPoint() => base.IconPart;

	public void SetEndPoint(StrokeSettings value) => base.IconPart = value;

	private protected override void Paint()
		{
		TextLayout layout = annotation.CachedLayout;
		try
			{
			// Without a cached layout, a temporary one is built from the contents, split by
			// TextCharacters.DefaultRegex with a new line between pieces; null or empty contents
			// leave layout null, so no text is drawn.
			if (layout == null)
				{
				string text = annotation.GetContents();
				if (!string.IsNullOrEmpty(text))
					{
					layout = new TextLayout();
					base.GetAppearanceCache().Track(layout);

					layout.SetAlignment(GetTextAlignment());
					string[] lines = TextCharacters.DefaultRegex.Split(text);
					layout.AddText(lines[0]);
					for (int i = 1; i < lines.Length; i++)
						{
						layout.AddNewLine();
						layout.AddText(lines[i]);
						}
					}
				}

			var bounds = base.GetRectangle(AnnotationInfo.RectangleKey, true);
			double borderWidth = GetLineWidth();
			var borderColor = GetFillColor3();
			bool hasBorder = borderWidth > 0d;
			var subtype = annotation.GetSubtype();
			double scale = 1d;

			var textBounds = bounds;
			if (layout != null)
				{
				if (hasBorder)
					textBounds.Inflate(-2d * borderWidth);

				if (GetMargin() == 0d)
					{
					// Zero margin scales text down to fit, never up: for a 100×50 text area and a
					// 200×20 layout, min(0.5, 2.5, 1) gives 0.5; a zero layout dimension
					// contributes 1.
					scale = System.Math.Min(System.Math.Min(layout.GetWidth() != 0d ? textBounds.GetWidth() / layout.GetWidth() : 1d, layout.GetHeight() != 0d ? textBounds.GetHeight() / layout.GetHeight() : 1d), 1d);
					}
				else
					{
					bool resized = false;
					// With a margin, text boxes and comments only grow to fit the layout, while
					// callouts take the layout height exactly and may shrink; comments can also
					// widen.
					switch (subtype)
						{
						case PdfVersionNumber.TextBox:
							{
							layout.SetDefaultTab(textBounds.GetWidth());
							double size = layout.GetHeight();
							if (size > textBounds.GetHeight())
								{
								textBounds.Height = size;
								resized = true;
								}
							break;
							}
						case PdfVersionNumber.TextCallout:
							{
							layout.SetDefaultTab(textBounds.GetWidth());
							double size = layout.GetHeight();
							if (size != textBounds.GetHeight())
								{
								textBounds.Height = size;
								resized = true;
								}
							break;
							}
						case PdfVersionNumber.TextComment:
							{
							double size = layout.GetHeight();
							if (size > textBounds.GetHeight())
								{
								textBounds.Height = size;
								resized = true;
								}

							size = layout.GetWidth();
							if (size > textBounds.GetWidth())
								{
								textBounds.Width = size;
								resized = true;
								}

							break;
							}
						}
					if (resized)
						{
						// The border allowance is added back, and the annotation rectangle size is
						// written with updates suspended around the write.
						bounds = textBounds;
						if (hasBorder)
							bounds.Inflate(2d * borderWidth);

						base.SuspendUpdates();
						base.SetRectangleSize(AnnotationInfo.RectangleKey, new PageDimensions(bounds.GetWidth(), bounds.GetHeight()));
						base.ResumeUpdates(false);
						}
					}
				}

			var box = base.GetPage().GetBoundingBox();
			var form = new FormXObject(base.PageContext, box.GetSize());
			var content = form.Annotations;
			content.Begin();

			var fillColor = GetOutlineColor();
			bool hasFill = fillColor.HasValue;
			// A frame path is drawn only with a fill or a border; a border pulls its rectangle in
			// by half the border width, and one opacity serves both fill and stroke.
			if (hasFill | hasBorder)
				{
				var path = content.GetElements().AddPath();
				var pathBounds = bounds;
				if (hasBorder)
					pathBounds.Inflate(-borderWidth / 2d);
				path.AddRectangle(new Point2D(pathBounds.GetLeft(), pathBounds.GetTop()), new PageDimensions(pathBounds.GetWidth(), pathBounds.GetHeight()));

				double opacity = GetShadowOffset();
				if (hasFill)
					{
					path.SetFilled(true);
					path.SetFillColor(fillColor.GetValueOrDefault());
					path.SetFillOpacity(opacity);
					}

				if (hasBorder)
					{
					path.SetStroked(true);
					path.SetStrokeWidth(borderWidth);
					path.SetStrokeColor(borderColor);

					if (GetDashStyle() == BorderDashStyle.Dashed)
						path.SetDashPattern(GetArrowStyle());

					path.SetStrokeOpacity(opacity);
					}
				}

			if (subtype == PdfVersionNumber.TextCallout)
				{
				var points = annotation.GetCalloutLine();

				if (points.Count > 0)
					{
					var origin = new Point2D(box.GetX(), box.GetY());
					var line = content.GetElements().AddPath();

					var point = points[0];
					line.AddPoint(new Point2D(point.X() - origin.X(), point.Y() - origin.Y()));
					for (int i = 1, count = points.Count; i < count; i++)
						{
						point = points[i];
						line.AddLine(new Point2D(point.X() - origin.X(), point.Y() - origin.Y()));
						}

					line.SetStroked(true);
					line.SetStrokeOpacity(GetShadowOffset());

					if (hasBorder)
						{
						line.SetStrokeWidth(borderWidth);
						line.SetStrokeColor(borderColor);

						if (GetDashStyle() == BorderDashStyle.Dashed)
							line.SetDashPattern(GetArrowStyle());
						}
					else
						{
						line.SetStrokeWidth(0d);
						line.SetStrokeColor(KnownColors.Transparent);
						}
					}
				}

			if (layout != null)
				{
				var alignment = layout.GetAlignment();
				double x = textBounds.GetLeft();
				// Bottom 200, layout height 40 and scale 0.5 give y = 180.
				double y = textBounds.GetBottom() - scale * layout.GetHeight();

				// Right and Center shift x by the full or half width only when the layout's
				// default tab is 0; the TextBox and TextCallout branches set it to the text width.
				if (alignment != ParagraphAlignment.Left && layout.GetDefaultTab() == 0d)
					{
					switch (alignment)
						{
						case ParagraphAlignment.Right:
							x += textBounds.GetWidth();
							break;
						case ParagraphAlignment.Center:
							x += textBounds.GetWidth() / 2d;
							break;
						}
					}

				content.DrawTextLayout(layout, new Matrix(scale, 0d, 0d, scale, x, y));
				// Contents are rewritten from the layout, so plain and rich text match what was
				// drawn; without a layout both are cleared.
				annotation.SetContents(TextLayoutWriter.ToPlainText(layout, out string richText));
				annotation.SetRichContents(richText);
				}
			else
				{
				annotation.SetRichContents(null);
				annotation.SetContents(null);
				}

			content.End(false, false);

			base.SetAppearance(AppearanceState.Normal, Appearance.Default, form);
			}
		finally
			{
			// Only a layout built here is disposed; the cached one is left alone, and a null
			// layout with a null cache is skipped.
			if ((object)layout != (object)annotation.CachedLayout)
				layout.Dispose();
			}
		}
	}
