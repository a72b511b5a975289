/*
 * Adapts a text form field annotation into paired getter and setter methods for its value, bold
 * flag, colors, font, alignment and border, and builds its appearance streams. BuildAppearance
 * picks the widgets to paint: the annotation's kids, or else one widget it creates. It makes a
 * border and fill stream and sets it as the appearance, and a text stream used for the rollover
 * and down states. Text is laid out once with TextLayoutEngine and drawn clipped into each chosen
 * widget. A font size of zero scales the text to fit, and the bold flag repeats it across the
 * widget.
 */
#region Using Directives
using System;
using System.Collections.Generic;
#endregion

internal sealed class TextFormField : FormFieldBase
{
	/// <summary>
	/// Holds the field's value, bold value, colors, kids and rectangle; the base is built from this
	/// annotation's dictionary.
	/// </summary>
	private readonly AnnotationObject annotation;

	internal TextFormField(AnnotationObject annotation) : base(annotation.GetDictionary())
	{
		this.annotation = annotation;
	}

	public ColorValue? DefaultColor()
	{
		return this.GetDefaultColorCore();
	}

	public void DefaultColor(ColorValue? value)
	{
		// Null is accepted and clears the color; a non-null color must be in the DeviceRGB color
		// space, or an ArgumentException is thrown.
		if (value.HasValue && value.GetValueOrDefault().GetColorSpace().GetKind() != ColorSpace2.DeviceRGB)
			throw new ArgumentException(StringLookup.GetString(-1326389664));

		this.SetDefaultColorCore(value);
	}

	public string Text
	{
		// Returns null when no value is stored.
		get => this.annotation.GetValue()?.ToString();
		set
		{
			// Setting the text first clears the rich value, so afterwards only the plain string
			// value is held.
			this.annotation.SetRichValue(null);
			this.annotation.SetValue(PdfString.Create(value));
		}
	}

	public bool IsBold()
	{
		// Falls back to FontDescriptor2.GetDefault() when the annotation has no bold value.
		return (this.annotation.GetBoldValue() ?? FontDescriptor2.GetDefault()).ToBoolean();
	}

	public void IsBold(bool value)
	{
		// Writes and notifies only on a real change, so setting the current or default value
		// stores nothing.
		if (value != this.IsBold())
		{
			this.annotation.SetBoldValue(FontDescriptor2.FromBoolean(value));
			this.NotifyChange();
		}
	}

	public ColorValue TextColor()
	{
		return this.GetTextStyle().GetColor();
	}

	public void TextColor(ColorValue value)
	{
		if (this.GetTextStyle().SetColor(value))
			this.NotifyChange();
	}

	public double FontSize()
	{
		return this.GetFontSize();
	}

	public void FontSize(double value)
	{
		this.SetFontSize(value);
	}

	public FontDescriptor Font()
	{
		return this.GetFont();
	}

	public void Font(FontDescriptor value)
	{
		this.SetFont(value);
	}

	public TextAlignment Justification()
	{
		return this.GetTextAlignment();
	}

	public void Justification(TextAlignment value)
	{
		this.SetTextAlignment(value);
	}

	public ColorValue? BorderColor()
	{
		return ColorValue.FromPdfValue(this.annotation.GetBorderColorValue());
	}

	public void BorderColor(ColorValue? value)
	{
		// Equal values, including both null, return without writing or notifying; a null value
		// writes null to clear the color.
		if (value == this.BorderColor())
			return;

		this.annotation.SetBorderColorValue(value.HasValue ? value.GetValueOrDefault().ToPdfValue() : null);
		this.NotifyChange();
	}

	public ColorValue? FillColor()
	{
		return ColorValue.FromPdfValue(this.annotation.GetFillColorValue());
	}

	public void FillColor(ColorValue? value)
	{
		if (value == this.FillColor())
			return;

		this.annotation.SetFillColorValue(value.HasValue ? value.GetValueOrDefault().ToPdfValue() : null);
		this.NotifyChange();
	}

	public double BorderWidth()
	{
		return this.GetBorderWidthCore();
	}

	public void BorderWidth(double value)
	{
		this.SetBorderWidthCore(value);
		this.ApplyBorderWidth(value);
	}

	private protected override void BuildAppearance()
	{
		BoundingBox bounds;
		IList<DocumentSource> widgets;
		var borderColor = this.BorderColor();
		var hasBorder = borderColor.HasValue;
		var kids = this.annotation.GetKids();

		// With kids, the bounds come from the annotation rectangle, and that rectangle is grown by
		// 1.5 with a border or 0.75 without. For example, 100×20 becomes 103×23 with a border.
		// Then the has-kids flag is cleared and the kids are painted as the widgets.
		if (kids.Count > 0)
		{
			bounds = this.annotation.GetRectangle();
			this.ResetKids();

			var rectangle = bounds;
			rectangle.Inflate(hasBorder ? 1.5 : 0.75);
			this.annotation.SetRectangle((RectangleBase)rectangle);
			this.SetHasKids(false);
			widgets = kids;
		}
		else
		{
			widgets = new DocumentSource[] { this.annotation.GetWidget(false, hasBorder, out bounds) };
		}

		var document = this.Document;
		// When there is no border, the default color passed here goes unused, because hasBorder is
		// false.
		this.SetAppearance(this.BuildBorderAppearance(document, bounds, hasBorder, borderColor.GetValueOrDefault(), widgets));

		// One text stream serves both the rollover and down states and is handed to the
		// annotation.
		var textAppearance = this.BuildTextAppearance(document, bounds, hasBorder, widgets);
		this.SetAppearance(ButtonState.Rollover, default(PointerInfo), textAppearance);
		this.SetAppearance(ButtonState.Down, default(PointerInfo), textAppearance);

		this.annotation.UpdateAppearance(textAppearance);
	}

	AppearanceStream BuildBorderAppearance(Document2 document, BoundingBox bounds, bool hasBorder, ColorValue borderColor, IList<DocumentSource> widgets)
	{
		// Grows the box by the same margin as the annotation rectangle. The translation moves its
		// lower-left corner to the stream origin: with left 50 and bottom 700, the point (50,700)
		// lands at (0,0).
		bounds.Inflate(hasBorder ? 1.5 : 0.75);
		var result = new AppearanceStream(document, (RectangleBase)bounds);
		result.SetTransform(Matrix2D.GetTranslateMatrix(-bounds.GetLeft(), -bounds.GetBottom()));

		var root = result.RootGroup;
		root.BeginDefinition();

		this.BuildBorderLayer((ContentStream)root, widgets, hasBorder, borderColor);

		root.EndDefinition(false, false);
		return result;
	}

	AppearanceStream BuildTextAppearance(Document2 document, BoundingBox bounds, bool hasBorder, IList<DocumentSource> widgets)
	{
		bounds.Inflate(hasBorder ? 1.5 : 0.75);
		var result = new AppearanceStream(document, (RectangleBase)bounds);
		result.SetTransform(Matrix2D.GetTranslateMatrix(-bounds.GetLeft(), -bounds.GetBottom()));

		var root = result.RootGroup;
		root.BeginDefinition();

		this.BuildTextLayer(root, widgets);

		root.EndDefinition(false, false);
		return result;
	}

	void BuildBorderLayer(ContentStream drawing, IList<DocumentSource> widgets, bool hasBorder, ColorValue borderColor)
	{
		var fillColor = this.FillColor();
		var hasFill = fillColor.HasValue;
		// Nothing is drawn when there is neither a border nor a fill. The stroke width is a fixed
		// 1.5, while the fill's width comes from BorderWidth().
		if (hasBorder | hasFill)
		{
			var operation = drawing.GetOperation(widgets, PaintTarget.None);
			if (hasBorder)
			{
				operation.SetStroked(true);
				operation.SetStrokeColor(borderColor);
				operation.SetStrokeWidth(1.5);
			}

			if (hasFill)
			{
				operation.SetFilled(true);
				operation.SetColor(fillColor.GetValueOrDefault());
				operation.SetWidth(this.BorderWidth());
			}
		}
	}

	void BuildTextLayer(INode node, IList<DocumentSource> widgets)
	{
		var defaultColor = this.DefaultColor();
		// The default color is set as the fill color ahead of the text, and only when one is
		// stored.
		if (defaultColor.HasValue)
			node.GetOperation(widgets, PaintTarget.Fill).SetColor(defaultColor.GetValueOrDefault());

		this.BuildText((ContentStream)node, widgets);
	}

	void BuildText(ContentStream drawing, IList<DocumentSource> widgets)
	{
		var value = this.Text;
		// Null or empty text leaves the text layer empty. Otherwise the layout is disposed in the
		// finally block even if drawing throws.
		if (!string.IsNullOrEmpty(value))
		{
			var layout = new TextLayoutEngine();
			try
			{
				this.GetTextStyle().ApplyTo(layout);
				layout.SetColor(this.TextColor());
				layout.Append(value);

				double textWidth = layout.GetWidth();
				double lineHeight = layout.GetLineHeight();
				// The line width adds the first run's spacing to the text width. It is the unit
				// used when fitting and when counting columns.
				double lineWidth = textWidth + layout.GetRuns().GetRun(0).GetSpacing();
				// A font size of zero selects auto-sizing.
				bool autoSize = this.FontSize() == 0d;
				bool isBold = this.IsBold();
				var justification = this.Justification();

				// When bold, every widget is drawn with the text repeated; otherwise only
				// widgets[0] is drawn, once.
				if (isBold)
				{
					for (int i = 0, count = widgets.Count; i < count; i++)
						BuildText(drawing, widgets[i], layout, textWidth, lineHeight, lineWidth, value, autoSize, isBold, justification);

					return;
				}

				BuildText(drawing, widgets[0], layout, textWidth, lineHeight, lineWidth, value, autoSize, isBold, justification);
			}
			finally
			{
				((IDisposable)layout).Dispose();
			}
		}
	}

	private static void BuildText(ContentStream drawing, DocumentSource widget, TextLayoutEngine layout, double textWidth, double lineHeight, double lineWidth, string value, bool autoSize, bool repeat, TextAlignment justification)
	{
		// Each widget gets its own group clipped to that widget, so text beyond it is cut off.
		drawing = drawing.AddGroup().GetContent();
		drawing.AddClip(widget, PaintTarget.Clip);

		BoundingBox bounds = widget.GetBounds();
		int columns, rows;
		// There are three cases: auto-size scales to fit, text too wide wraps at the bounds width
		// in one column, and text that fits is laid out unwrapped.
		if (autoSize)
		{
			FitToBounds(lineWidth, lineHeight, repeat, ref drawing, ref bounds, out columns, out rows);
		}
		else if (textWidth > bounds.Width)
		{
			columns = 1;
			if (layout.GetMaxWidth() != bounds.Width)
				layout.SetMaxWidth(bounds.Width);

			if (repeat)
				layout.Clear().Append(value);

			textWidth = layout.GetWidth();
			lineHeight = layout.GetLineHeight();
			// Rows are how many line heights fit, with at least one. For example, a height of 50
			// with a line height of 12 gives 4 rows.
			rows = repeat ? Math.Max((int)(bounds.Height / lineHeight), 1) : 1;
		}
		else
		{
			if (layout.GetMaxWidth() != 0d)
				layout.SetMaxWidth(0d);

			if (repeat)
				layout.Clear().Append(value);

			if (repeat)
			{
				// For example, a width of 100 with a line width of 30 gives 3 columns.
				columns = Math.Max((int)(bounds.Width / lineWidth), 1);
				rows = Math.Max((int)(bounds.Height / lineHeight), 1);
			}
			else
			{
				columns = 1;
				rows = 1;
			}
		}

		// Several columns are drawn as one unwrapped line holding the value repeated columns
		// times. Its width is measured again so the alignment uses the full line.
		if (columns != 1)
		{
			layout.SetMaxWidth(0d);
			layout.Clear();
			for (int i = 0; i < columns; i++)
				layout.Append(value);

			textWidth = layout.GetWidth();
		}
		else if (repeat & autoSize)
		{
			layout.Clear().Append(value);
		}

		// Drawing starts at the top edge and moves down one line height before each row, so the
		// rows fill downward.
		double originX = GetOriginX(justification, in bounds, textWidth);
		double originY = bounds.Y + bounds.Height;
		var runs = layout.GetRuns();
		for (int row = 0; row < rows; row++)
		{
			// Wrapped text has several runs, and each is drawn on its own line with its own x
			// offset for the alignment.
			if (runs.GetCount() == 1)
			{
				originY -= lineHeight;
				drawing.DrawText(layout, new PathSize(originX, originY));
			}
			else
			{
				for (int n = 0; n < runs.GetCount(); n++)
				{
					var run = new TextRun(runs.GetRun(n));
					originY -= run.GetHeight();
					drawing.DrawText(run, new PathSize(GetOriginX(justification, in bounds, run.GetWidth()), originY));
				}
			}
		}
	}

	/// <summary>
	/// The scale is the smaller of the width and height ratios. For example, bounds of 200×20 with
	/// lineWidth 50 and lineHeight 10 give scaleX 4 and scaleY 2, so the scale is 2. With repeat,
	/// that yields (int)(200/100) = 2 columns and 1 row.
	/// </summary>
	private static void FitToBounds(double lineWidth, double lineHeight, bool repeat, ref ContentStream drawing, ref BoundingBox bounds, out int columns, out int rows)
	{
		double scaleX = bounds.Width / lineWidth;
		double scaleY = bounds.Height / lineHeight;
		double scale;
		if (scaleX < scaleY)
		{
			scale = scaleX;
			columns = 1;
			rows = repeat ? Math.Max((int)(bounds.Height / (scale * lineHeight)), 1) : 1;
		}
		else if (scaleY < scaleX)
		{
			scale = scaleY;
			columns = repeat ? Math.Max((int)(bounds.Width / (scale * lineWidth)), 1) : 1;
			rows = 1;
		}
		else
		{
			scale = scaleX;
			columns = 1;
			rows = 1;
		}

		// A scale of 1 or 0 leaves the drawing and bounds unchanged. Otherwise a scaled group pins
		// the text block to the top of the bounds, and the bounds become local: for the example, a
		// width of 100 and a height of 10.
		if (scale != 1d && scale != 0d)
		{
			drawing = drawing.AddGroup().GetContent();
			drawing.Transform = new Matrix2D(scale, 0d, 0d, scale, bounds.X, bounds.Y + bounds.Height - scale * lineHeight * rows);
			bounds.X = 0d;
			bounds.Y = 0d;
			bounds.Width /= scale;
			bounds.Height = lineHeight * rows;
		}
	}

	/// <summary>
	/// For Center, X 10, width 100 and text width 40 give 10 + 30 = 40. Values other than Right and
	/// Center align left.
	/// </summary>
	private static double GetOriginX(TextAlignment justification, in BoundingBox bounds, double width)
	{
		switch (justification)
		{
			case TextAlignment.Right:
				return bounds.X + bounds.Width - width;
			case TextAlignment.Center:
				return bounds.X + (bounds.Width - width) / 2d;
			default:
				return bounds.X;
		}
	}
}
