/*
 * Turns drawing calls (shapes, glyph runs, images, clips, transforms, hyperlinks) into PDF
 * content-stream text kept in a ContentBuilder, and hands it to the target surface as bytes on
 * Close. A State object caches the graphics state already written (pen, fill color, font, current
 * matrix), so operators are emitted only when a value changes. SaveState and RestoreState push and
 * pop that object in step with the "q" and "Q" they write. Each drawing method first calls a
 * Realize overload, which begins the page lazily, leaves text mode when needed and writes any
 * pending transform before the path or text operators. PathContext writes the path construction
 * operators and the paint or clip operator that ends each path.
 */
namespace External.Pdf.Drawing;

using System;
using System.Collections.Generic;
using System.Globalization;
using External.Pdf.Advanced;
using External.Pdf.Annotations;
using External.Pdf.Internal;
using External.Pdf.Security;
using GemBox.Characters;
using GemBox.Collections;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Legacy;
using GemBox.Drawing.Text.Formatting;

/// <summary>
/// Supports drawing onto the rendering surface.
/// </summary>
internal sealed class PdfDrawingContext : DrawingContext
{
	/// <summary>
	/// Level equals stateStack.Count after SaveState. Level 0 means the page has not begun.
	/// BeginPage pushes once to reach level 1, where the default view matrix is set.
	/// RealizeTransform pushes again from level 1 to level 2, so world transforms sit in a nested q
	/// that can be undone apart from the page matrix.
	/// </summary>
	private const int stackLevelInitial = 0;
	private const int stackLevelPageSpace = 1;
	private const int stackLevelWorldSpace = 2;

	/// <summary>
	/// Each entry matches one "q" already written and is popped together with a "Q", so the stack
	/// depth always equals the number of unclosed q operators.
	/// </summary>
	private readonly Stack<State> stateStack = new Stack<State>();
	/// <summary>
	/// Set to null by Close, so a second Close writes nothing.
	/// </summary>
	private IPdfDrawingContextTargetSurface? targetSurface;
	private readonly Size targetSurfaceSize;
	private readonly PdfDrawingRendererContext rendererContext;
	private readonly ContentBuilder content = new ContentBuilder();
	private State state;
	private readonly PathContext pathContext;
	private readonly SolidColorSpace colorSpace;

	/// <summary>
	/// Tracks whether the output is inside a BT..ET text object; the default value is Graphic.
	/// </summary>
	private StreamMode streamMode;
	/// <summary>
	/// Built by BeginPage to flip the y axis so callers can use a top-left origin; UpdateColor also
	/// uses it to place gradient patterns in page space.
	/// </summary>
	private Matrix defaultViewMatrix;
	private int clipLevel;
	/// <summary>
	/// Opened by BeginHyperlink; EndHyperlink gives it its rectangle and clears it.
	/// </summary>
	private PdfLinkAnnotation? currentLinkAnnotation;

	/// <summary>
	/// Registers this context with the surface before anything is drawn. Passing shouldRealizeState
	/// as true makes the first pen and fill realization write every operator, instead of trusting
	/// the cached defaults. GetImageSourceDrawingContext uses this for nested form contexts.
	/// </summary>
	public PdfDrawingContext(IPdfDrawingContextTargetSurface targetSurface, PdfDrawingRendererContext rendrerContext,
		bool shouldRealizeState = false)
	{
		this.targetSurface = targetSurface;
		this.targetSurface.BeginDrawing();
		this.targetSurface.DrawingContext = this;
		this.targetSurfaceSize = this.targetSurface.Size;
		this.rendererContext = rendrerContext;
		this.pathContext = new PathContext(this.content);
		// Solid colors are converted into this space before they are written.
		this.colorSpace = targetSurface.Owner.Options.ColorSpace;
		this.state = new State(this, shouldRealizeState);
	}

	private PdfConformanceLevel ConformanceLevel => this.targetSurface!.Owner.ConformanceLevel;

	public override int PageNumber => this.rendererContext.PageNumber;

	public override int LineNumber
	{
		get => this.rendererContext.LineNumber;
		set => this.rendererContext.LineNumber = value;
	}

	/// <summary>
	/// GetContent closes the page before the text is encoded with RawEncoding and written as the
	/// surface stream.
	/// </summary>
	public override void Close()
	{
		if (this.targetSurface != null)
		{
			this.targetSurface.CreateStream(PdfEncoders.RawEncoding.GetBytes(this.GetContent()));
			this.targetSurface.Close();
			this.targetSurface = null;
		}
	}

	/// <summary>
	/// EndPage must run first so that any open text object gets its ET and every saved state gets
	/// its Q; only then is the content balanced.
	/// </summary>
	private string GetContent()
	{
		this.EndPage();
		return this.content.ToString();
	}

	/// <summary>
	/// Passes an empty pen, so only a fill of the whole surface rectangle is painted.
	/// </summary>
	public override void Clear(Color color)
	{
		this.DrawRectangle(color, Pen.Empty, new Rect(this.targetSurfaceSize));
	}

	public override void DrawLine(Pen pen, Point point0, Point point1)
	{
		// The stroke bounds are only computed when the pen color is not solid, because only
		// pattern colors need bounds to place the pattern.
		this.Realize(pen, this.IsRenderBoundsRequired(pen)
			? new Path().Open().AddLine(point0, point1).Close().GetRenderBounds(pen)
			: Rect.Empty);
		this.pathContext.AddLine(point0, point1);
		this.pathContext.Draw(false, true);
	}

	public override void DrawRectangle(Color color, Pen pen, Rect rectangle)
	{
		// The stroke bounds are approximated by growing the rectangle by half the pen width; for
		// example, a 10 by 10 rectangle with a pen of width 2 grows by 1 on each side to 12 by 12.
		this.Realize(color, pen, rectangle, this.IsRenderBoundsRequired(pen)
			? Rect.Inflate(rectangle, pen.Width / 2) : Rect.Empty);
		this.pathContext.AddRectangle(rectangle, true, true);
		this.pathContext.Draw(!color.IsEmpty, !pen.IsEmpty);
	}

	public override void DrawRoundedRectangle(Color color, Pen pen, Rect rectangle, Size radius)
	{
		this.Realize(color, pen, rectangle, this.IsRenderBoundsRequired(pen)
			? Rect.Inflate(rectangle, pen.Width / 2) : Rect.Empty);
		this.pathContext.AddRoundedRectangle(rectangle, radius, true, true);
		this.pathContext.Draw(!color.IsEmpty, !pen.IsEmpty);
	}

	public override void DrawEllipse(Color color, Pen pen, Point center, Size radius)
	{
		// The pattern bounds put the rectangle's corner at the center minus half of radius and
		// give it radius as its size; for example, center (50,50) and radius (20,10) give the
		// rectangle (40,45,20,10).
		Rect rectangle = new Rect(new Point(center.X - (radius.Width / 2), center.Y - (radius.Height / 2)), radius);

		this.Realize(color, pen, rectangle, this.IsRenderBoundsRequired(pen)
			? Rect.Inflate(rectangle, pen.Width / 2) : Rect.Empty);
		this.pathContext.AddEllipse(center, radius, true, true);
		this.pathContext.Draw(!color.IsEmpty, !pen.IsEmpty);
	}

	public override void DrawPolyline(Pen pen, Point[] points)
	{
		this.Realize(pen, this.IsRenderBoundsRequired(pen)
			? new Path().Open().AddPolyline(points, points.Length).Close().GetRenderBounds(pen) : Rect.Empty);
		this.pathContext.AddPolyline(points, points.Length);
		this.pathContext.Draw(false, true);
	}

	public override void DrawPolygon(Color color, Pen pen, Point[] points, FillRule fillRule)
	{
		Rect bounds = Rect.Empty, renderBounds = Rect.Empty;
		bool isBoundsRequired = this.IsBoundsRequired(color);
		bool isRenderBoundsRequired = this.IsRenderBoundsRequired(pen);

		// A temporary Path is built only when a pattern fill or a pattern stroke needs bounds;
		// solid colors skip this work.
		if (isBoundsRequired || isRenderBoundsRequired)
		{
			Path path = new Path().Open().SetFillRule(fillRule).AddPolygon(points, points.Length, true, true).Close();
			if (isBoundsRequired)
				bounds = path.Bounds;
			if (isRenderBoundsRequired)
				renderBounds = path.GetRenderBounds(pen);
		}

		this.Realize(color, pen, bounds, renderBounds);
		this.pathContext.SetFillRule(fillRule).AddPolygon(points, points.Length, true, true);
		this.pathContext.Draw(!color.IsEmpty, !pen.IsEmpty);
	}

	public override void DrawPie(Color color, Pen pen, Rect rect, double startAngle, double sweepAngle)
	{
		Rect bounds = Rect.Empty, renderBounds = Rect.Empty;
		bool isBoundsRequired = this.IsBoundsRequired(color);
		bool isRenderBoundsRequired = this.IsRenderBoundsRequired(pen);

		if (isBoundsRequired || isRenderBoundsRequired)
		{
			Path path = new Path().Open().AddPie(rect, startAngle, sweepAngle, true, true).Close();
			if (isBoundsRequired)
				bounds = path.Bounds;
			if (isRenderBoundsRequired)
				renderBounds = path.GetRenderBounds(pen);
		}

		this.Realize(color, pen, bounds, renderBounds);
		this.pathContext.AddPie(rect, startAngle, sweepAngle, true, true);
		this.pathContext.Draw(!color.IsEmpty, !pen.IsEmpty);
	}

	public override void DrawPath(Color color, Pen pen, Path path)
	{
		// The path's own transform and fill rule are applied while its figures are written into
		// the current content.
		this.Realize(color, pen, this.IsBoundsRequired(color) ? path.Bounds : Rect.Empty, this.IsRenderBoundsRequired(pen) ? path.GetRenderBounds(pen) : Rect.Empty);
		this.pathContext.BeginTransform(path.Transform).SetFillRule(path.FillRule).AddFigures(path);

		var hasColor = !color.IsEmpty;
		var hasPen = !pen.IsEmpty;

		// With a fill and a stroke whose opacity is not 1, the fill and the stroke are painted by
		// separate operators. Draw resets the path context, so the figures and the transform are
		// added a second time before the stroke.
		if (hasColor && hasPen && pen.Color.PdfOpacity != 1.0)
		{
			this.pathContext.Draw(true, false);
			this.pathContext.BeginTransform(path.Transform).AddFigures(path);
			this.pathContext.Draw(false, true);
		}
		else
			this.pathContext.Draw(hasColor, hasPen);
	}

	/// <summary>
	/// Any character above 0xFF, surrogate halves included, sends the text to a composite font;
	/// null or empty text returns false.
	/// </summary>
	private static bool IsTextForCompositeFont(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}

		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] > 0xFF)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Composite text is mapped code point by code point to glyph indices and written as a raw
	/// two-byte string. Other text is encoded with WinAnsi. Both branches place the text with Tm or
	/// Td through AdjustTextMatrix and end with Tj.
	/// </summary>
	private void DrawString(string text, GlyphRunFont font, Color color, Point origin)
	{
		if (text.Length == 0)
		{
			return;
		}

		bool isComp = IsTextForCompositeFont(text);

		this.Realize(font, isComp, color);
		var pdfFont = this.state.realizedFont!;
		pdfFont.AddChars(text);

		FontDescriptor fontDescriptor = pdfFont.FontDescriptor.descriptor;

		if (isComp)
		{
			bool hasVsPua = false;
			string actualText = text;
			// Glyph indices are appended to content as a scratch buffer starting at this length;
			// the code then reads them back and cuts them off.
			int idx = this.content.Length;

			// As we don't use UTF-16 encoding, we need to additionally encode text that contains surrogate pairs.
			for (int i = 0; i < text.Length;)
			{
				int charCode = char.ConvertToUtf32(text, i);
				// A code point above 0xFFFF came from a surrogate pair, so the loop skips two
				// UTF-16 units.
				int increment = charCode <= 0xFFFF ? 1 : 2;

				int glyphIndex = fontDescriptor.CharCodeToGlyphIndex(charCode);
				// Each glyph index is cast to a char, which keeps only its low 16 bits.
				this.content.Append((char) glyphIndex);

				// Encoded PUA characters need ActualText element to support PDF/A Conformance Level 2-A.
				if (this.ConformanceLevel.IsConformanceLevel2AOr3A() && !hasVsPua && IsCodeInUnicodePUA(charCode))
					hasVsPua = true;

				i += increment;
			}

			// If it has VSPUA, set ActualText element.
			text = this.content.ToString(idx, this.content.Length - idx);
			// Truncating the buffer removes the scratch glyph chars, so they never reach the
			// output stream.
			this.content.Length = idx;

			if (hasVsPua)
			{
				// Add ActualText element.
				this.content.AppendLine("/Span <</ActualText " + PdfEncoders.ToStringLiteral(actualText, PdfStringEncoding.PDFDocEncoding, null) + ">>");
				this.content.AppendLine("BDC");
			}

			// The first string in a text object gets an absolute Tm with a flipped y axis. Later
			// strings move by a relative Td computed from the previous position.
			this.AdjustTextMatrix(ref origin, out var b1);
			if (b1)
				this.content.Append("1 0 0 -1 ").Append(origin).Append(" Tm ");
			else
				this.content.Append(origin).Append(" Td ");

			this.content.Append(PdfEncoders.FormatStringLiteralIntoString(PdfEncoders.RawUnicodeEncoding.GetBytes(text))).AppendLine(" Tj");

			if (hasVsPua)
			{
				// End ActualText element.
				this.content.AppendLine("EMC");
			}
		}
		else
		{
			this.AdjustTextMatrix(ref origin, out var b1);
			if (b1)
				this.content.Append("1 0 0 -1 ").Append(origin).Append(" Tm ");
			else
				this.content.Append(origin).Append(" Td ");

			this.content.Append(PdfEncoders.ToStringLiteral(PdfEncoders.WinAnsiEncoding.GetBytes(text))).AppendLine(" Tj");
		}
	}

	public override void DrawGlyphRun(GlyphRun glyphRun, Point origin)
	{
		// For right-to-left runs the characters are reversed and the origin moves left by the
		// run's advance; for example, x 200 with advance 50 starts drawing at x 150.
		var text = ArrayListSegment<char>.ToString(glyphRun.Characters);
		if (glyphRun.Properties.FlowDirection == FlowDirection.RightToLeft)
		{
			text = RtlHelpers.Reverse(text);
			origin = new Point(origin.X - glyphRun.Advance, origin.Y);
		}

		this.DrawString(text, glyphRun.Properties.Font, glyphRun.Properties.Color, origin);
	}

	/// <summary>
	/// Covers the Basic Multilingual Plane private use block and the two supplementary private use
	/// planes, 15 and 16, up to FFFD.
	/// </summary>
	private static bool IsCodeInUnicodePUA(int ch)
	{
		return ((ch >= 0xE000 && ch <= 0xF8FF)
				|| (ch >= 0xF0000 && ch <= 0xFFFFD)
				|| (ch >= 0x100000 && ch <= 0x10FFFD))
				? true
				: false;
	}

	/// <summary>
	/// Form images are scaled by the ratio of rectangle to image size. Bitmaps are scaled by the
	/// rectangle size itself. Any other source is ignored.
	/// </summary>
	public override void DrawImage(IImageSource imageSource, Rect rectangle)
	{
		switch (imageSource)
		{
			case PdfDrawingImage pdfImage:
			{
				var key = this.Realize(pdfImage);

				this.BeginPage();
				this.targetSurface!.Owner.FormTable.GetForm(pdfImage);

				// For example, a rectangle (10,20,100,50) and a 200 by 100 form give a = b = 0.5
				// and write "q 0.5 0 0 -0.5 10 70 cm name Do Q". The negative y scale and the
				// bottom edge flip the image upright, and a zero ratio skips the draw.
				double a = rectangle.Width / imageSource.Width;
				double b = rectangle.Height / imageSource.Height;

				if (a != 0 && b != 0)
				{
					this.content.Append("q ").Append(a, "0.####").Append(" 0 0 ").Append(-b, "0.####").Append(' ')
						.Append(rectangle.X, "0.####").Append(' ').Append(rectangle.Y + rectangle.Height, "0.####")
						.Append(" cm ").Append(key).AppendLine(" Do Q");
				}

				break;
			}
			case IBitmapSource bitmapSource:
			{
				// A null cache entry, or a null resource name, means nothing is written for that
				// bitmap.
				var bitmap = this.rendererContext.BitmapCache[bitmapSource];
				if (bitmap != null)
				{
					var key = this.Realize(bitmap);
					if (key != null)
						this.content.Append("q ").Append(rectangle.Width, "0.####").Append(" 0 0 ")
							.Append(-rectangle.Height, "0.####").Append(' ').Append(rectangle.X, "0.####").Append(' ')
							.Append(rectangle.Y + rectangle.Height, "0.####").Append(" cm ").Append(key)
							.AppendLine(" Do Q");
				}
				break;
			}
		}
	}

	public override void Push()
	{
		// The pending transform is written before the save, so the new state starts with its
		// realized matrix matching the output.
		this.BeginGraphic();
		this.RealizeTransform();
		this.SaveState();
	}

	public override void Pop()
	{
		// The text object is closed first, because the PDF format does not allow Q inside BT..ET.
		this.BeginGraphic();
		this.RestoreState();
	}

	public override void PrependTransform(Matrix value)
	{
		// Setting Transform stores only the difference from the realized matrix; nothing is
		// written until the next RealizeCtm.
		this.state.transform.Prepend(value);
		this.state.Transform = this.state.transform;
	}

	public override void IntersectClip(Rect rectangle)
	{
		this.IntersectClipPrepare();

		// The rectangle becomes the clip path through a "W n" or "W* n" ending, which paints
		// nothing.
		this.pathContext.AddRectangle(rectangle, true, true);
		this.pathContext.Clip();
	}

	public override void IntersectClip(Path path)
	{
		this.IntersectClipPrepare();

		this.pathContext.BeginTransform(path.Transform).SetFillRule(path.FillRule).AddFigures(path);
		this.pathContext.Clip();
	}

	private void IntersectClipPrepare()
	{
		// Below level 2 a nested state is pushed first, so the clip stays inside the world-space q
		// and can be undone by a later Q.
		if (this.state.Level < stackLevelWorldSpace)
			this.RealizeTransform();
		// Records the state level of the first clip; later clips do not change it.
		if (this.clipLevel == 0)
			this.clipLevel = this.state.Level;
		this.BeginGraphic();

		// Any pending transform is written so the clip path uses the current coordinates.
		this.state.RealizeCtm();
	}

	public override void BeginHyperlink(string path, bool isFile, int pageNumber, string screenTip)
	{
		// Links are made only when the surface allows them; otherwise EndHyperlink finds no
		// annotation and does nothing.
		if (this.targetSurface!.CanAddLink)
		{
			this.currentLinkAnnotation = this.targetSurface.AddLink(path, isFile, pageNumber);

			if (!string.IsNullOrEmpty(screenTip))
				this.currentLinkAnnotation.Elements["/Contents"] = new PdfString(screenTip, PdfStringEncoding.Unicode);
		}
	}

	public override void EndHyperlink(Rect rectangle)
	{
		if (this.currentLinkAnnotation != null)
		{
			// The rectangle is mapped to page space with the y axis turned upwards, which is the
			// direction annotation rectangles use.
			this.currentLinkAnnotation.Rectangle = new PdfRectangle(this.WorldToDefaultPage(rectangle, true));
			this.currentLinkAnnotation = null;
		}
	}

	public override bool IsSignatureAnnotation(object? drawingSource)
	{
		// Returns false when no signature source is set, even if drawingSource is also null.
		return this.rendererContext.SignatureSource != null && drawingSource == this.rendererContext.SignatureSource;
	}

	public override DrawingContext? CreateSignatureDrawingContext(Rect rectangle)
	{
		// The signature rectangle keeps the top-down y direction, unlike hyperlink rectangles.
		return this.rendererContext.CreateSignatureDrawingContext(this.WorldToDefaultPage(rectangle, false));
	}

	public override object? SignatureDetached => this.rendererContext.SignatureDetached;

	public override bool CreateBookmarksUsingHeadings => this.rendererContext.CreateBookmarksUsingHeadings;

	public override bool CreateBookmarksUsingBookmarks => this.rendererContext.CreateBookmarksUsingBookmarks;

	public override void AddBookmark(int level, string title) =>
		this.rendererContext.AddBookmark(level, title);

	public override IImageSource GetImageSource(Size size)
	{
		PdfDrawingImage image = new PdfDrawingImage(this.targetSurface!.Owner, size);
		// The form gets an identity /Matrix, so its content is drawn in the coordinates of the
		// placing cm.
		image.PdfForm.Elements.SetMatrix("/Matrix", Matrix.Identity);
		return image;
	}

	public override DrawingContext GetImageSourceDrawingContext(IImageSource imageSource)
	{
		// The nested context writes into the form's stream and forces a full state write on its
		// first pen and fill.
		return new PdfDrawingContext((PdfDrawingImage) imageSource, this.rendererContext, true);
	}

	public override void WriteComment(string comment)
	{
		// Each newline is followed by "% ", so every line stays a PDF comment; "a\nb" becomes "%
		// a" and "% b".
		this.content.Append("% ").AppendLine(comment.Replace("\n", "\n% "));
	}

	private void BeginPage()
	{
		// Runs only once, at level 0. Without rotation the matrix maps (x,y) to (x, height - y);
		// with a height of 792, y 0 goes to 792. Trim margins add their top and bottom to the
		// height and shift the drawing by their left and top values.
		if (this.state.Level == stackLevelInitial)
		{
			this.defaultViewMatrix = Matrix.Identity;
			var height = this.targetSurfaceSize.Height;

			var leftTopPoint = new Point();
			var trimMargins = this.targetSurface!.TrimMargins;
			if (trimMargins is {AreSet :true})
			{
				height += trimMargins.Top + trimMargins.Bottom;
				leftTopPoint = new Point(trimMargins.Left, trimMargins.Top);
			}

			if (this.targetSurface.Rotate == 90)
			{
				this.defaultViewMatrix.RotatePrepend(90);
				this.defaultViewMatrix.ScalePrepend(1, -1);
			}
			else
			{
				this.defaultViewMatrix.TranslatePrepend(0, height);
				this.defaultViewMatrix.ScalePrepend(1, -1);
			}

			if (leftTopPoint != default(Point))
				this.defaultViewMatrix.TranslatePrepend(leftTopPoint.X, leftTopPoint.Y);

			// The page matrix is written after a q, so EndPage's last Q removes it.
			this.SaveState();
			this.content.Append(this.defaultViewMatrix, "0.###").AppendLine(" cm");
		}
	}

	private void EndPage()
	{
		// An open text object is closed first, because Q is not allowed inside BT..ET.
		if (this.streamMode == StreamMode.Text)
		{
			this.content.DecrementIndentAppendLine("ET");
			this.streamMode = StreamMode.Graphic;
		}

		while (this.stateStack.Count != 0)
			this.RestoreState();
	}

	private void BeginGraphic()
	{
		// Path and cm operators cannot appear inside a text object, so any open BT gets its ET
		// here.
		if (this.streamMode != StreamMode.Graphic)
		{
			this.content.DecrementIndentAppendLine("ET");
			this.streamMode = StreamMode.Graphic;
		}
	}

	private void Realize(Color color, Pen pen, Rect bounds, Rect renderBounds)
	{
		// Order matters: the page starts, text mode ends, and the transform is written before the
		// colors, because UpdateColor reads the current Transform for pattern placement.
		this.BeginPage();
		this.BeginGraphic();
		this.RealizeTransform();

		if (!color.IsEmpty)
			this.state.RealizeFillColor(color, this.colorSpace, bounds);
		if (!pen.IsEmpty)
			this.state.RealizePen(pen, this.colorSpace, renderBounds);
	}

	private void Realize(Pen pen, Rect renderBounds)
	{
		this.BeginPage();
		this.BeginGraphic();
		this.RealizeTransform();

		this.state.RealizePen(pen, this.colorSpace, renderBounds);
	}

	private void Realize(GlyphRunFont font, bool isCompositeFont, Color color)
	{
		this.BeginPage();
		// RealizeTransform can close the text object when a matrix is pending. The BT check then
		// opens a new one and clears the cached text position, so the next string uses an absolute
		// Tm.
		this.RealizeTransform();

		if (this.streamMode != StreamMode.Text)
		{
			this.streamMode = StreamMode.Text;
			this.content.AppendLineIncrementIndent("BT");
			this.state.realizedTextPosition = null;
		}

		this.state.RealizeFont(font, isCompositeFont, color);
	}

	/// <summary>
	/// The first call keeps the absolute position. Later calls return the step from the last
	/// position with y negated to match the flipped text matrix; from (10,20) to (30,50) the step
	/// is Td 20 -30.
	/// </summary>
	private void AdjustTextMatrix(ref Point pos, out bool isRealizedTextPositionDefault)
	{
		isRealizedTextPositionDefault = this.state.realizedTextPosition == null;
		if (isRealizedTextPositionDefault)
		{
			this.state.realizedTextPosition = pos;
		}
		else
		{
			Point newRealizedPosition = pos;
			pos.X = newRealizedPosition.X - this.state.realizedTextPosition!.Value.X;
			pos.Y = this.state.realizedTextPosition.Value.Y - newRealizedPosition.Y;
			this.state.realizedTextPosition = newRealizedPosition;
		}
	}

	private string? Realize(Image image)
	{
		this.BeginPage();
		this.BeginGraphic();
		this.RealizeTransform();

		// Returns the resource name used by Do; other image types give null.
		return image switch
		{
			Bitmap bitmap => this.targetSurface!.GetImageName(bitmap),
			PdfDrawingImage pdfImage => this.targetSurface!.GetFormName(pdfImage),
			_ => null
		};
	}

	private void RealizeTransform()
	{
		this.BeginPage();

		// At level 1 one more state is pushed, so transforms go into a nested q apart from the
		// page matrix.
		if (this.state.Level == stackLevelPageSpace)
		{
			this.BeginGraphic();
			this.SaveState();
		}

		if (this.state.MustRealizeCtm)
		{
			this.BeginGraphic();
			this.state.RealizeCtm();
		}
	}

	/// <summary>
	/// Bounds are needed only for non-solid color spaces, where UpdateColor uses them to size the
	/// pattern.
	/// </summary>
	private bool IsBoundsRequired(Color color)
	{
		return !color.IsEmpty && !color.Space.IsSolid;
	}

	private bool IsRenderBoundsRequired(Pen pen)
	{
		return !pen.IsEmpty && !pen.Color.IsEmpty && !pen.Color.Space.IsSolid;
	}

	private void SaveState()
	{
		// The old state object is stored and the current one becomes a copy, so its caches carry
		// into the nested q just as PDF keeps the graphics state there.
		this.stateStack.Push(this.state);
		this.state = this.state.Clone();
		this.state.Level = this.stateStack.Count;
		this.content.AppendLineIncrementIndent("q");
	}

	private void RestoreState()
	{
		// The stored object brings back the cached values that match what Q restores in the PDF
		// viewer.
		this.state = this.stateStack.Pop();
		this.content.DecrementIndentAppendLine("Q");
	}

	private Rect WorldToDefaultPage(Rect rect, bool isPageDirectionUpwards)
	{
		// Reads the transform field directly, not the Transform property. All four corners are
		// mapped because a rotation can move any of them to an edge of the box.
		Matrix matrix = this.state.transform;

		Point leftTop_ = matrix.Transform(rect.TopLeft);
		Point rightTop_ = matrix.Transform(rect.TopRight);
		Point leftBottom_ = matrix.Transform(rect.BottomLeft);
		Point rightBottom_ = matrix.Transform(rect.BottomRight);

		// For example, with height 800 and corners at y 100 and 150, the flipped values 700 and
		// 650 give top 650 and height 50.
		if (isPageDirectionUpwards)
		{
			var height = this.targetSurfaceSize.Height;
			leftTop_.Y = height - leftTop_.Y;
			rightTop_.Y = height - rightTop_.Y;
			leftBottom_.Y = height - leftBottom_.Y;
			rightBottom_.Y = height - rightBottom_.Y;
		}

		double left_ = Math.Min(Math.Min(leftTop_.X, rightTop_.X), Math.Min(leftBottom_.X, rightBottom_.X));
		double top_ = Math.Min(Math.Min(leftTop_.Y, rightTop_.Y), Math.Min(leftBottom_.Y, rightBottom_.Y));
		double right_ = Math.Max(Math.Max(leftTop_.X, rightTop_.X), Math.Max(leftBottom_.X, rightBottom_.X));
		double bottom_ = Math.Max(Math.Max(leftTop_.Y, rightTop_.Y), Math.Max(leftBottom_.Y, rightBottom_.Y));

		return new Rect(left_, top_, right_ - left_, bottom_ - top_);
	}

	/// <summary>
	/// Wraps a StringBuilder and formats every number with the invariant culture. The indent
	/// methods only append a line and add no indentation.
	/// </summary>
	private sealed class ContentBuilder
	{
		private readonly System.Text.StringBuilder content = new System.Text.StringBuilder();

		public int Length { get => this.content.Length; set => this.content.Length = value; }

		public ContentBuilder Append(char value)
		{
			this.content.Append(value);
			return this;
		}

		public ContentBuilder Append(string? value)
		{
			this.content.Append(value);
			return this;
		}

		public ContentBuilder AppendLine(string? value)
		{
			this.content.Append(value);
			this.content.Append('\n');
			return this;
		}

		public ContentBuilder DecrementIndentAppendLine(string? value)
		{
			this.AppendLine(value);
			return this;
		}

		public ContentBuilder AppendLineIncrementIndent(string? value)
		{
			this.AppendLine(value);
			return this;
		}

		public ContentBuilder Append(int value)
		{
			this.content.Append(value.ToString(NumberFormatInfo.InvariantInfo));
			return this;
		}

		/// <summary>
		/// "0.####" keeps up to four decimals, so 1.23456 becomes "1.2346" and 2.0 becomes "2".
		/// </summary>
		public ContentBuilder Append(double value, string format = "0.####")
		{
			this.content.Append(value.ToString(format, NumberFormatInfo.InvariantInfo));
			return this;
		}

		public ContentBuilder Append(Point value)
		{
			return this.Append(value.X, "0.####")
				.Append(' ')
				.Append(value.Y, "0.####");
		}

		public ContentBuilder Append(Color value)
		{
			PdfEncoders.Append(this.content, value);
			return this;
		}

		/// <summary>
		/// Writes the six matrix values in the a b c d e f order that the cm operand list uses.
		/// </summary>
		public ContentBuilder Append(Matrix value, string format)
		{
			return this.Append(value.M11, format).Append(' ')
				.Append(value.M12, format).Append(' ')
				.Append(value.M21, format).Append(' ')
				.Append(value.M22, format).Append(' ')
				.Append(value.OffsetX, format).Append(' ')
				.Append(value.OffsetY, format);
		}

		public string ToString(int startIndex, int length)
		{
			return this.content.ToString(startIndex, length);
		}

		public override string ToString()
		{
			return this.content.ToString();
		}
	}

	/// <summary>
	/// Specifies path drawing context.
	/// </summary>
	private sealed class PathContext : Path.BezierFlattenContext
	{
		private readonly ContentBuilder content;
		private FillRule fillRule;
		private bool isClosed;

		public PathContext(ContentBuilder content)
		{
			this.content = content;
		}

		public override Path.Context SetFillRule(FillRule value)
		{
			this.fillRule = value;
			return this;
		}

		public override Path.Context BeginFigure(Point startPoint, bool isFilled = true, bool isClosed = false)
		{
			this.currentPoint = startPoint;

			// A figure left closed gets its "h" here, before the next "m" begins another subpath.
			if (this.isClosed)
				this.content.AppendLine("h");
			this.isClosed = isClosed;

			this.content.Append(this.currentPoint).AppendLine(" m");
			return this;
		}

		public override Path.Context CloseFigure()
		{
			this.currentPoint = default;

			this.isClosed = false;
			this.content.AppendLine("h");
			return this;
		}

		public override Path.Context LineTo(Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			this.currentPoint = endPoint;
			this.content.Append(this.currentPoint).AppendLine(" l");
			return this;
		}

		public override Path.Context BezierTo(Point controlPoint1, Point controlPoint2, Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			this.currentPoint = endPoint;
			this.content.Append(controlPoint1).Append(' ').Append(controlPoint2).Append(' ').Append(this.currentPoint).AppendLine(" c");
			return this;
		}

		public override Path.Context AddRectangle(Rect rect, bool isFilled = true, bool isStroked = true)
		{
			// A stroked rectangle is written as a single "re". Other rectangles fall back to the
			// base, which builds them from figure calls.
			if (isStroked)
			{
				this.currentPoint = rect.TopLeft;
				this.content.Append(rect.X, "0.####").Append(' ').Append(rect.Y, "0.####").Append(' ').Append(rect.Width, "0.####").Append(' ').Append(rect.Height, "0.####").AppendLine(" re");
			}
			else
				base.AddRectangle(rect, isFilled, isStroked);
			return this;
		}

		public void Draw(bool fill, bool stroke)
		{
			// Fill and stroke give b or B for nonzero, and b* or B* for even-odd, with the
			// lowercase form closing the figure. Fill alone gives f or f*, stroke alone gives s or
			// S, and neither gives n, which ends the path unpainted.
			if (fill && stroke)
				this.content.AppendLine(this.fillRule == FillRule.Nonzero ? 
					this.isClosed ? "b" : "B" : this.isClosed ? "b*" : "B*");
			else if (fill)
				this.content.Append(this.isClosed ? "h " : string.Empty).AppendLine(
					this.fillRule == FillRule.Nonzero ? "f" : "f*");
			else if (stroke)
				this.content.AppendLine(this.isClosed ? "s" : "S");
			else
				this.content.Append(this.isClosed ? "h " : string.Empty).AppendLine("n");

			// Reset returns the fill rule to even-odd, so shapes that never call SetFillRule, such
			// as rectangles and ellipses, are painted with the even-odd operators.
			this.Reset();
		}

		public void Clip()
		{
			// The clip operator must come before "n", which ends the path without painting it.
			this.content.Append(this.isClosed ? "h " : string.Empty).Append(this.fillRule == FillRule.Nonzero ? "W" : "W*").Append(' ').AppendLine("n");
			this.Reset();
		}

		private void Reset()
		{
			this.currentPoint = default;
			this.fillRule = FillRule.EvenOdd;
			this.isClosed = false;
		}
	}

	private enum StreamMode
	{
		Graphic, Text
	}

	/// <summary>
	/// Keeps the last values written to the stream, so each realize call compares against them and
	/// writes only the changes.
	/// </summary>
	private sealed class State : ICloneable
	{
		private readonly PdfDrawingContext renderer;
		internal int Level;

		private Color realizedPenColor = Colors.Black;
		private double realizedPenWidth = 1;
		private PenLineCap realizedPenLineCap;
		private PenLineJoin realizedPenLineJoin;
		private double realizedPenMiterLimit = 10;
		private DashStyle realizedPenDashStyle = DashStyles.Solid;
		private bool shouldRealizePen;

		private Color realizedColor = Colors.Black;
		private bool shouldRealizeColor;

		public Point? realizedTextPosition;
		internal PdfFont? realizedFont;
		private string realizedFontName = string.Empty;
		private double realizedFontSize;

		internal Matrix transform;
		private Matrix realizedCtm;
		private Matrix unrealizedCtm;
		public bool MustRealizeCtm;

		public State(PdfDrawingContext renderer, bool shouldRealizeState = false)
		{
			this.renderer = renderer;
			this.shouldRealizeColor = this.shouldRealizePen = shouldRealizeState;
		}

		public void RealizePen(Pen pen, SolidColorSpace solidColorSpace, Rect renderBounds)
		{
			Color color = this.UpdateColor(pen.Color, solidColorSpace, renderBounds);
			PenLineCap newLineCap = pen.LineCap;
			PenLineJoin newLineJoin = pen.LineJoin;
			// The miter limit only changes for miter joins; other joins keep the limit already in
			// effect.
			double newMiterLimit = newLineJoin == PenLineJoin.Miter ? pen.MiterLimit : this.realizedPenMiterLimit;
			DashStyle newDashStyle = pen.DashStyle * pen.Width;

			// With the force flag set, every pen operator is written once and the flag clears.
			// After that, each value is written only when it differs from the cached one.
			if (this.shouldRealizePen)
			{
				this.shouldRealizePen = false;
				this.RealizeColor(color, true);
				this.RealizeOpacity(color.PdfOpacity, true);

				this.renderer.content.Append(pen.Width, "0.###").AppendLine(" w")
					.Append((int) newLineCap).AppendLine(" J")
					.Append((int) newLineJoin).AppendLine(" j")
					.Append(newMiterLimit, "0.###").AppendLine(" M");
				this.RealizeDashStyle(newDashStyle);

				this.realizedPenColor = color;
				this.realizedPenWidth = pen.Width;
				this.realizedPenLineCap = newLineCap;
				this.realizedPenLineJoin = newLineJoin;
				this.realizedPenMiterLimit = newMiterLimit;
				this.realizedPenDashStyle = newDashStyle;
			}
			else
			{
				// Color and opacity are checked apart, so a change of opacity alone writes only a
				// gs operator.
				if (!Color.Equals(color, this.realizedPenColor, true))
				{
					this.RealizeColor(color, true);

					double newOpacity = color.PdfOpacity;
					if (newOpacity != this.realizedPenColor.PdfOpacity)
						this.RealizeOpacity(newOpacity, true);

					this.realizedPenColor = color;
				}
				else
				{
					double newOpacity = color.PdfOpacity;
					if (newOpacity != this.realizedPenColor.PdfOpacity)
					{
						this.RealizeOpacity(newOpacity, true);
						this.realizedPenColor = color;
					}
				}

				if (pen.Width != this.realizedPenWidth)
				{
					this.renderer.content.Append(pen.Width, "0.###").AppendLine(" w");
					this.realizedPenWidth = pen.Width;
				}

				if (newLineCap != this.realizedPenLineCap)
				{
					this.renderer.content.Append((int) newLineCap).AppendLine(" J");
					this.realizedPenLineCap = newLineCap;
				}

				if (newLineJoin != this.realizedPenLineJoin)
				{
					this.renderer.content.Append((int) newLineJoin).AppendLine(" j");
					this.realizedPenLineJoin = newLineJoin;
				}

				if (newMiterLimit != this.realizedPenMiterLimit)
				{
					this.renderer.content.Append(newMiterLimit, "0.###").AppendLine(" M");
					this.realizedPenMiterLimit = newMiterLimit;
				}

				if (newDashStyle != this.realizedPenDashStyle)
				{
					this.RealizeDashStyle(newDashStyle);
					this.realizedPenDashStyle = newDashStyle;
				}
			}
		}

		/// <summary>
		/// Writes "[d0 d1 ...]offset d" with up to three decimals; a style with no dashes writes an
		/// empty array.
		/// </summary>
		private void RealizeDashStyle(DashStyle dashStyle)
		{
			ContentBuilder output = this.renderer.content;

			output.Append('[');
			for (int i = 0, c = dashStyle.DashesCount; i < c; i++)
			{
				if (i > 0)
					output.Append(' ');
				output.Append(dashStyle[i], "0.###");
			}

			output.Append(']').Append(dashStyle.Offset, "0.###").AppendLine(" d");
		}

		/// <summary>
		/// The same logic as the pen color, but for the nonstroking color and opacity.
		/// </summary>
		public void RealizeFillColor(Color color, SolidColorSpace solidColorSpace, Rect bounds)
		{
			color = this.UpdateColor(color, solidColorSpace, bounds);

			if (this.shouldRealizeColor)
			{
				this.shouldRealizeColor = false;
				this.RealizeColor(color, false);
				this.RealizeOpacity(color.PdfOpacity, false);
				this.realizedColor = color;
			}
			else
			{
				if (!Color.Equals(color, this.realizedColor, true))
				{
					this.RealizeColor(color, false);

					double newOpacity = color.PdfOpacity;
					if (newOpacity != this.realizedColor.PdfOpacity)
						this.RealizeOpacity(newOpacity, false);

					this.realizedColor = color;
				}
				else
				{
					double newOpacity = color.PdfOpacity;
					if (newOpacity != this.realizedColor.PdfOpacity)
					{
						this.RealizeOpacity(newOpacity, false);
						this.realizedColor = color;
					}
				}
			}
		}

		private void RealizeColor(Color color, bool isStroke)
		{
			// A solid color writes its components and a device color operator. A gradient creates
			// a new shading pattern on each call and selects it through the Pattern color space.
			// Any other space writes nothing.
			if (color.Space.IsSolid)
			{
				this.renderer.content.Append(color).Append(' ').AppendLine(isStroke
					? ColorSpaceHelper.ToStrokeDeviceColorOperator(color.Space)
					: ColorSpaceHelper.ToFillDeviceColorOperator(color.Space));
			}
			else if (color.Space is GradientColorSpace gradientColorSpace)
			{
				PdfShadingPattern pdfShadingPattern = new PdfShadingPattern(this.renderer.targetSurface!.Owner);
				pdfShadingPattern.SetupFromColorSpace(gradientColorSpace);

				this.renderer.content.AppendLine(isStroke ? "/Pattern CS" : "/Pattern cs")
					.Append(this.renderer.targetSurface.Resources.AddPattern(pdfShadingPattern))
					.AppendLine(isStroke ? " SCN" : " scn");
			}
		}

		private void RealizeOpacity(double opacity, bool isStroke)
		{
			// Opacity is written only for version 14 and above and outside conformance level 1;
			// otherwise no gs is written and no transparency is flagged.
			if (this.renderer.targetSurface!.Owner.Version >= 14 && !this.renderer.ConformanceLevel.IsConformanceLevel1())
			{
				this.renderer.content.Append(this.renderer.targetSurface.Resources.AddExtGState(isStroke ? this.renderer.targetSurface.Owner.ExtGStateTable.GetExtGStateStroke(opacity) : this.renderer.targetSurface.Owner.ExtGStateTable.GetExtGStateNonStroke(opacity))).AppendLine(" gs");

				if (opacity < 1.0)
					this.renderer.targetSurface.TransparencyUsed = true;
			}
		}

		public void RealizeFont(GlyphRunFont font, bool isCompositeFont, Color color)
		{
			// The text color is set as the fill color, because glyphs are painted with the
			// nonstroking color.
			RealizeFillColor(color, this.renderer.colorSpace, Rect.Empty);

			this.realizedFont = null;
			var fontName = this.renderer.targetSurface!.GetFontName(font, isCompositeFont, out this.realizedFont);

			// Tf is written only when the resource name or the size changes.
			if (fontName != this.realizedFontName || this.realizedFontSize != font.Size)
			{
				this.renderer.content.Append(fontName).Append(' ').Append(font.Size, "0.###").AppendLine(" Tf");

				this.realizedFontName = fontName;
				this.realizedFontSize = font.Size;
			}
		}

		/// <summary>
		/// The getter adds any pending change to the realized matrix. The setter stores value times
		/// the inverse of the realized matrix as the pending part, so the getter then returns value
		/// again. If value equals the realized matrix, nothing is pending.
		/// </summary>
		public Matrix Transform
		{
			get
			{
				if (this.MustRealizeCtm)
				{
					Matrix m = this.realizedCtm;
					m.Prepend(this.unrealizedCtm);
					return m;
				}

				return this.realizedCtm;
			}
			set
			{
				Matrix m = this.realizedCtm;
				m.Invert();
				m.Prepend(value);
				this.unrealizedCtm = m;
				this.MustRealizeCtm = !this.unrealizedCtm.IsIdentity;
			}
		}

		public void RealizeCtm()
		{
			if (this.MustRealizeCtm)
			{
				// The pending change is written with six decimals and folded into the realized
				// matrix, so later deltas are measured from what the stream holds.
				this.renderer.content.Append(this.unrealizedCtm, "0.######").AppendLine(" cm");
				this.realizedCtm.Prepend(this.unrealizedCtm);
				this.unrealizedCtm = Matrix.Identity;
				this.MustRealizeCtm = false;
			}
		}

		private Color UpdateColor(Color color, SolidColorSpace solidColorSpace, Rect bounds)
		{
			if (color.Space.IsSolid)
				return color.To(solidColorSpace);
			else
			{
				// The pattern matrix maps the unit square onto the bounds, then applies the
				// current transform and the page flip. For example, bounds (10,20,100,50) map
				// (0,0) to (10,20) and (1,1) to (110,70) before those transforms.
				Matrix m = this.renderer.defaultViewMatrix;
				m.Prepend(this.Transform);
				m.Prepend(new Matrix(bounds.Width, 0, 0, bounds.Height, bounds.Left, bounds.Top));
				return color.SetPatternTransform(m);
			}
		}

		public State Clone()
		{
			// MemberwiseClone makes a shallow copy, so references such as renderer and
			// realizedFont are shared between the saved state and its copy.
			return (State) this.MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}
}
