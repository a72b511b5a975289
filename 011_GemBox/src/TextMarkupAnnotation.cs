/*
 * Draws appearance streams for text markup annotations, covering highlight, underline, squiggly
 * and strikeout types. Colour and width accessors go through base-class members, and
 * SetUnderlineMode switches a markup between underline and squiggly. BuildAppearance first keeps
 * the markup's rectangle list and its xwh() rectangle in step, then, only when a colour is set,
 * picks a Draw method by type. Each Draw method brackets its work with bcps and bcpt on the
 * stream's cfwl node and draws once per rectangle, except highlights, which use a single fill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal sealed class TextMarkupAnnotation : FormFieldBase
{
	/// <summary>
	/// The base receives a value taken from markupSpan, and the span is kept for type and rectangle
	/// access.
	/// </summary>
	internal TextMarkupAnnotation(hhn markupSpan) : base(markupSpan.__n8126ce0d717d13969e9865d8())
	{
		markup = markupSpan;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly hhn markup;

	/// <summary>
	/// Appearance name that DrawHighlight passes to adb.rfj.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfName AppearanceName = PdfName.usp(StringLookup.ogo(-1326390242));

	public ColorValue? GetColorValue()
	{
		return bqxv();
	}

	public void SetColorValue(ColorValue? value)
	{
		bqxw(value);
	}

	public double GetLineWidth()
	{
		return bqyb();
	}

	/// <summary>
	/// Writes through both bqyc and bqya, while GetLineWidth reads bqyb.
	/// </summary>
	public void SetLineWidth(double value)
	{
		bqyc(value);
		bqya(value);
	}

	/// <summary>
	/// Returns false for Underline, true for Squiggly and null for every other type.
	/// </summary>
	public bool? GetUnderlineMode()
	{
		switch (markup.__n6b1bc709036b4c7534ba91ea())
		{
			case eyb.Underline:
				return false;
			case eyb.Squiggly:
				return true;
		}

		return null;
	}

	/// <summary>
	/// Switches only between Underline and Squiggly, and a value matching the current mode changes
	/// nothing. For other types only null is accepted, and anything else throws ArgumentException.
	/// braz() runs after each switch.
	/// </summary>
	public void SetUnderlineMode(bool? value)
	{
		switch (markup.__n6b1bc709036b4c7534ba91ea())
		{
			case eyb.Underline:
				if (value == true)
				{
					markup.blql(eyb.Squiggly);
					markup.blqq(fk.Underline);
					braz();
				}
				break;

			case eyb.Squiggly:
				if (value == false)
				{
					markup.blql(eyb.Underline);
					markup.blqq(fk.Underline);
					braz();
				}
				break;

			default:
				if (value is not null)
					throw new ArgumentException(ErrorMessages.yyb(StringLookup.ogo(-1326182280)));
				break;
		}
	}

	private protected override void BuildAppearance()
	{
		braw();
		// A non-empty list sets the markup rectangle from blqs(), and an empty one is seeded with
		// one entry from xwh(), so the list always has a rectangle afterwards.
		if (markup.blqr().Count > 0)
			markup.xwi((RectangleBase)markup.blqs());
		else
			markup.blqr().Add(new DocumentSource((BoundingBox)markup.xwh()));

		brax(false);

		var color = GetColorValue();

		// Without a colour nothing is drawn, although the rectangle sync above has already run.
		if (color is null)
			return;

		RectangleBase rect = markup.xwh();
		var appearance = new AppearanceStream(markup.cfuk, markup.xwh().wmi());
		// Every drawing is offset by the negated wly() and wlz() of the markup rectangle.
		appearance.adjb(Matrix2D.aiyi(-rect.wly(), -rect.wlz()));

		AppearanceStream drawing;

		switch (markup.__n6b1bc709036b4c7534ba91ea())
		{
			case eyb.Highlight:
				// The value from GetLineWidth() is what each Draw method receives as alpha, and
				// 1.0 leaves alpha unset.
				drawing = DrawHighlight(appearance, markup.blqr(), color.GetValueOrDefault(), GetLineWidth());
				break;

			case eyb.Underline:
				// Underline and strikeout differ only in density (0.142857 versus 0.428571), which
				// PathSize.aalm uses to place the line between each rectangle's corners.
				drawing = DrawLines(appearance, markup.blqr(), color.GetValueOrDefault(), GetLineWidth(), 0.142857, 0.0625);
				break;

			case eyb.Squiggly:
				drawing = DrawSquiggly(appearance, markup.blqr(), color.GetValueOrDefault(), GetLineWidth(), 0.142857, 0.1526, 0.0207);
				break;

			case eyb.StrikeOut:
				drawing = DrawLines(appearance, markup.blqr(), color.GetValueOrDefault(), GetLineWidth(), 0.428571, 0.0625);
				break;

			default:
				// Any type other than these four throws.
				throw new NotSupportedException();
		}

		brav(drawing);
	}

	private static AppearanceStream DrawHighlight(AppearanceStream appearance, IList<DocumentSource> rects, ColorValue color, double alpha)
	{
		INode pdfOutline = appearance.cfwl;

		pdfOutline.bcps();
		pdfOutline.btrc(rects, PaintTarget.Fill).__n34821631b55be6d4f55d7122(color);
		pdfOutline.bcpt(false, false);
		// An alpha of 1.0 passes null; any other value is passed as is.
		return adb.rfj(appearance, alpha == 1.0 ? null : alpha, false, AppearanceName);
	}

	private static AppearanceStream DrawLines(AppearanceStream appearance, IList<DocumentSource> rects, ColorValue color, double alpha, double density, double dampen)
	{
		INode pdfOutline = appearance.cfwl;

		pdfOutline.bcps();
		foreach (var rr in rects)
		{
			// Each endpoint comes from PathSize.aalm applied to a pair of corner fields and the
			// density.
			DrawingOperation operation = pdfOutline.btrg(PathSize.aalm(rr.aofw, rr.aofz, density), PathSize.aalm(rr.aofx, rr.aofy, density));

			// Stroke width is dampen times the smaller PathSize.aall distance, so distances of 14
			// and 16 with dampen 0.0625 give 0.875.
			operation.__nb2c0b193ce0608bd1316f33d(dampen * Math.Min(PathSize.aall(rr.aofw, rr.aofz), PathSize.aall(rr.aofx, rr.aofy)));
			operation.__n3b9c484c4ed362f18ca70d98(color);
			if (alpha != 1.0)
			{
				operation.__n7b80208282f2bd880de4b929(alpha);
				operation.__n75c61918135ba1b5cccb066c(false);
			}
		}
		pdfOutline.bcpt(false, false);
		return appearance;
	}

	private static AppearanceStream DrawSquiggly(AppearanceStream appearance, IList<DocumentSource> rects, ColorValue color, double alpha, double density, double cyclesPerPixel, double waveWidth)
	{
		INode pdfOutline = appearance.cfwl;

		pdfOutline.bcps();
		// The list is reused across rectangles and cleared for each one.
		var parts = new List<PathSize>(10);
		foreach (var rr in rects)
		{
			parts.Clear();
			var start = PathSize.aalm(rr.aofw, rr.aofz, density);
			var end = PathSize.aalm(rr.aofx, rr.aofy, density);
			double minDownSide = Math.Min(PathSize.aall(rr.aofw, rr.aofz), PathSize.aall(rr.aofx, rr.aofy));
			double computedLength = PathSize.aall(end, start);

			double lengthDone = 0;
			// Each step moves cycleLen along the line and alternates between +cycleLen and
			// -cycleLen across it, starting half a step below. A cycleLen of 2 and a length of 5
			// give (2,1), (4,-1) and (6,1), so the last step can pass the end.
			double cycleLen = cyclesPerPixel * minDownSide;
			var delta = new PathSize(0d, -cycleLen / 2);
			var point = delta;
			int toggle = 0;

			while (lengthDone < computedLength)
			{
				point = new PathSize(point.aali() + cycleLen, point.aalj() + cycleLen * (-2 * (toggle & 1) + 1));
				parts.Add(point);
				++toggle;
				lengthDone += cycleLen;
			}

			Matrix2D transform;
			// When start and end share aalj, a translation is enough; otherwise the normalized
			// start-to-end direction forms a rotation that also moves the wave to start.
			if (start.aalj() == end.aalj())
				transform = Matrix2D.aiyi(start.aali(), start.aalj());
			else
			{
				Vector2 xvect = end.aalh() - start.aalh();
				xvect = Vector2.Normalize(xvect);
				transform = new Matrix2D(xvect.X, xvect.Y, -xvect.Y, xvect.X, start.aali(), start.aalj());
			}

			delta = transform.aiys(delta);
			for (int i = 0; i < parts.Count; ++i)
				parts[i] = transform.aiys(parts[i]);
			DrawingOperation operation = pdfOutline.btqx().btwp(new List<goy>(1) { new goy(delta, false, parts) }, PaintTarget.Stroke);

			// Width is waveWidth times minDownSide, with round caps and joins.
			operation.__nb2c0b193ce0608bd1316f33d(waveWidth * minDownSide);
			operation.__n3b9c484c4ed362f18ca70d98(color);
			operation.__nf654b13cfc69fa5aebfaf5d3(LineCap2.Round);
			operation.__nc8112919ce88ecf500750f84(LineJoin2.Round);
			operation.__n3ec998b3c6679a755b0f8f71(evw.atwx);
			if (alpha != 1)
			{
				operation.__n7b80208282f2bd880de4b929(alpha);
				operation.__n75c61918135ba1b5cccb066c(false);
			}
		}
		pdfOutline.bcpt(false, false);
		return appearance;
	}
}
