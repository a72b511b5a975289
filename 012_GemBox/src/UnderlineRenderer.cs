/*
 * Draws a text underline in one of four styles inside a bounds rectangle moved by a top-left
 * point. It then extends the line across optional follow-on segments, each with its own brush and
 * length. Draw picks the style. Single and double lines are filled as rectangles when the pen
 * passes the anam() and flat-cap test, and are stroked otherwise, with the dash offset recomputed
 * for each segment. Wavy styles build a Bézier path of 3-unit waves placed on a fixed horizontal
 * grid and clip it to each run's extent, so adjacent runs join without a seam.
 */
using System.Diagnostics;
using PointType = System.Numerics.Vector2;
using RectType = Bounds;

#pragma warning disable 282

internal readonly struct UnderlineRenderer
{
	/// <summary>
	/// DrawWavy repeats these values as the literals 3 and 3/4D; the grid and clip arithmetic agree
	/// only while the two sets match.
	/// </summary>
	private const double WaveOffset = -0.75;

	private const double WaveGlyphWidth = 3;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly UnderlineRenderer.UnderlineSegment[] segments;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Pen2 pen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly UnderlineStyle style;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Bounds bounds;

	public UnderlineRenderer(Pen2 lineStyle, UnderlineStyle bordersType, Bounds paddedBorders, UnderlineRenderer.UnderlineSegment[] arrowGlyphs)
	{
		pen = lineStyle;
		style = bordersType;
		bounds = paddedBorders;
		segments = arrowGlyphs;
	}

	/// <summary>
	/// Example: Double with lineWidth 2 and penWidth 1.5 gives 0.75, a quarter of the default value
	/// of 3. Both wavy styles ignore lineWidth and give 0.2 times penWidth.
	/// </summary>
	internal static double ComputeThickness(UnderlineStyle bordersType, double lineWidth, double penWidth)
	{
		switch (bordersType)
		{
			case UnderlineStyle.Double:
				return (lineWidth / 4) * penWidth;
			case UnderlineStyle.Wavy:
			case UnderlineStyle.WavyDouble:
				return 0.2D * penWidth;
			default:
				return lineWidth * penWidth;
		}
	}

	public Pen2 GetRun()
	{
		return this.pen;
	}

	public UnderlineStyle GetLineStyle()
	{
		return this.style;
	}

	public Bounds GetBounds()
	{
		return this.bounds;
	}

	internal void Draw(DrawingContext2 context, PointType topLeft)
	{
		var lineStyle = this.GetRun();
		// Nothing is drawn when hyi() is true, nor, through the default case, for any style
		// outside the four cases handled.
		if (lineStyle.hyi())
			return;

		switch (this.GetLineStyle())
		{
			default:
				break;
			case UnderlineStyle.Single:
				UnderlineRenderer.DrawSingle(context, topLeft, lineStyle, this.GetBounds(), this.segments);
				break;
			case UnderlineStyle.Double:
				UnderlineRenderer.DrawDouble(context, topLeft, lineStyle, this.GetBounds(), this.segments);
				break;
			case UnderlineStyle.Wavy:
				UnderlineRenderer.DrawWavy(context, topLeft, false, lineStyle, this.GetBounds(), this.segments);
				break;
			case UnderlineStyle.WavyDouble:
				UnderlineRenderer.DrawWavy(context, topLeft, true, lineStyle, this.GetBounds(), this.segments);
				break;
		}
	}

	private static void DrawSingle(DrawingContext2 context, PointType topLeft, Pen2 lineStyle, RectType paddedBorders, UnderlineRenderer.UnderlineSegment[] arrowGlyphs)
	{
		paddedBorders.kgj(topLeft.X, topLeft.Y);

		var dash = lineStyle.hyn();
		var isDash = dash.anam();
		// This filled path is taken only for a flat-capped pen whose dash passes anam(). It paints
		// the bounds with the pen's hyg() brush, then for each segment moves the same rectangle
		// with kff to the old kfe() plus kfi() and resizes it with kfj to the segment length.
		if (isDash && lineStyle.hyk() == RoundMode.Flat)
		{
			context.DrawRectangle(lineStyle.hyg(), default, paddedBorders);

			if (arrowGlyphs != null)
			{
				for (var i = 0; i < arrowGlyphs.Length; i++)
				{
					var arrowGlyph = arrowGlyphs[i];

					// Move to the next line.
					paddedBorders.kff(paddedBorders.kfe() + paddedBorders.kfi());
					paddedBorders.kfj(arrowGlyph.GetLength());

					context.DrawRectangle(arrowGlyph.GetBrush(), default, paddedBorders);
				}
			}
		}
		else
		{
			// Otherwise one line is stroked at kfg() plus half of kfk(), from kfe() to kfe() plus
			// kfi(); each segment continues from the previous end point at the same y.
			var y = paddedBorders.kfg() + paddedBorders.kfk() / 2;
			var p1 = VectorFactory.pyi(paddedBorders.kfe(), y);
			var p2 = VectorFactory.pyi(paddedBorders.kfe() + paddedBorders.kfi(), y);

			context.DrawLine(lineStyle, p1, p2);

			if (arrowGlyphs != null)
			{
				var useBackgroundDashes = !isDash;
				var dashLength = useBackgroundDashes ? dash.anal() : 0;

				for (var i = 0; i < arrowGlyphs.Length; i++)
				{
					var arrowGlyph = arrowGlyphs[i];

					lineStyle = lineStyle.hyo(arrowGlyph.GetBrush());

					if (useBackgroundDashes)
					{
						var newDash = lineStyle.hyn();
						// This is computed before p1 and p2 move, so it uses the run just drawn:
						// that run's span in hyh() units plus anaj(), wrapped by dashLength.
						// Example: a run from 10 to 40 with hyh() 2, anaj() 0 and dashLength 4
						// gives (20 - 5) % 4 = 3.
						lineStyle = lineStyle.hyr(newDash.anao(((p2.X / lineStyle.hyh() - (p1.X / lineStyle.hyh() - newDash.anaj())) % dashLength)));
					}

					// Move to the next line.
					p1.X = p2.X;
					p2.X += (float)arrowGlyph.GetLength();

					context.DrawLine(lineStyle, p1, p2);
				}
			}
		}
	}

	private static void DrawDouble(DrawingContext2 context, PointType topLeft, Pen2 lineStyle, RectType paddedBorders, UnderlineRenderer.UnderlineSegment[] arrowGlyphs)
	{
		paddedBorders.kgj(topLeft.X, topLeft.Y);

		var dash = lineStyle.hyn();
		var isDash = dash.anam();
		// This uses the same test as DrawSingle. Two bars of height hyh() are filled, one starting
		// at kfg() and one whose bottom is kfg() plus kfk(); with kfg() 10, kfk() 6 and hyh() 1
		// they cover y 10 to 11 and 15 to 16.
		if (isDash && lineStyle.hyk() == RoundMode.Flat)
		{
			var p1x = paddedBorders.kfe();
			var p1y = paddedBorders.kfg();
			var p2y = paddedBorders.kfg() + paddedBorders.kfk() - lineStyle.hyh();
			var pw = paddedBorders.kfi();
			var proxy2Height = lineStyle.hyh();

			context.DrawRectangle(lineStyle.hyg(), default, new RectType(p1x, p1y, pw, proxy2Height));
			context.DrawRectangle(lineStyle.hyg(), default, new RectType(p1x, p2y, pw, proxy2Height));

			if (arrowGlyphs != null)
			{
				for (var i = 0; i < arrowGlyphs.Length; i++)
				{
					var arrowGlyph = arrowGlyphs[i];

					// Move to the next line.
					p1x += pw;
					pw = arrowGlyph.GetLength();

					context.DrawRectangle(arrowGlyph.GetBrush(), default, new RectType(p1x, p1y, pw, proxy2Height));
					context.DrawRectangle(arrowGlyph.GetBrush(), default, new RectType(p1x, p2y, pw, proxy2Height));
				}
			}
		}
		else
		{
			var p1x = paddedBorders.kfe();
			var p2x = paddedBorders.kfe() + paddedBorders.kfi();
			// The stroked lines are inset by half the pen width so their outer edges match the
			// bars above; with the same numbers they run at y 10.5 and 15.5, and segments use the
			// same dash-offset arithmetic as DrawSingle.
			var halfBorderWidth = lineStyle.hyh() / 2;
			var p1y = paddedBorders.kfg() + halfBorderWidth;
			var p2y = paddedBorders.kfg() + paddedBorders.kfk() - halfBorderWidth;

			context.DrawLine(lineStyle, VectorFactory.pyi(p1x, p1y), VectorFactory.pyi(p2x, p1y));
			context.DrawLine(lineStyle, VectorFactory.pyi(p1x, p2y), VectorFactory.pyi(p2x, p2y));

			if (arrowGlyphs != null)
			{
				var useBackgroundDashes = !isDash;
				var dashLength = useBackgroundDashes ? dash.anal() : 0;

				for (var i = 0; i < arrowGlyphs.Length; i++)
				{
					var arrowGlyph = arrowGlyphs[i];

					lineStyle = lineStyle.hyo(arrowGlyph.GetBrush());

					if (useBackgroundDashes)
					{
						var newDash = lineStyle.hyn();
						lineStyle = lineStyle.hyr(newDash.anao(((p2x / lineStyle.hyh() - (p1x / lineStyle.hyh() - newDash.anaj())) % dashLength)));
					}

					// Move to the next line.
					p1x = p2x;
					p2x += arrowGlyph.GetLength();

					context.DrawLine(lineStyle, VectorFactory.pyi(p1x, p1y), VectorFactory.pyi(p2x, p1y));
					context.DrawLine(lineStyle, VectorFactory.pyi(p1x, p2y), VectorFactory.pyi(p2x, p2y));
				}
			}
		}
	}

	private static void DrawWavy(DrawingContext2 context, PointType topLeft, bool isDouble, Pen2 lineStyle, RectType paddedBorders, UnderlineRenderer.UnderlineSegment[] arrowGlyphs)
	{
		var glyphLeft = paddedBorders.kfe();

		var halfBorderWidth = lineStyle.hyh() / 2;
		var glyphTop = topLeft.Y + paddedBorders.kfg() + halfBorderWidth;
		var glyphWidth = paddedBorders.kfk();
		var glyphHeight = isDouble ? glyphWidth / 2 : double.NaN;
		// Each wave is 3 wide, and its height is kfk() minus hyh(), or half of kfk() minus hyh()
		// for the double style.
		var criticalPointDiff = new DoubleSize(3, (isDouble ? glyphHeight : glyphWidth) - lineStyle.hyh());

		var offset = UnderlineRenderer.GetWaveStart(glyphLeft, out var glyphOffset);

		// Example: kfe() 10 gives GetWaveStart = 3 with glyphOffset 1.75, so the path starts at 3
		// * 3 - 0.75 = 8.25 and the clip begins 1.75 later, at 10.
		var glyphLeftFix = offset * 3 - 3 / 4D;

		var glyphRight = glyphLeft + paddedBorders.kfi();

		// Make glyph wide enough to have whole waves after the last one.
		var glyphEdge = UnderlineRenderer.GetWaveEnd(glyphRight, out var rightGlyphEdgeOffset);
		// Continuing the example with kfi() 20, GetWaveEnd(30) = 10 with offset 2.25. That gives 8
		// waves spanning 8.25 to 32.25, clipped to a width of 24 - 1.75 - 2.25 = 20, so the
		// visible wave ends at 30.
		var wavesCount = glyphEdge - offset + 1;

		context.Save();
		context.SetTransform(VectorFactory.pya(topLeft.X + glyphLeftFix, glyphTop));

		// Clip waves in the middle of the wave.
		if (glyphOffset > 0 || rightGlyphEdgeOffset > 0)
		{
			context.Draw(new RectType(glyphOffset, -halfBorderWidth, wavesCount * 3 - glyphOffset - rightGlyphEdgeOffset, glyphWidth));
		}

		var spriteMatrix = UnderlineRenderer.CreateWavePath(criticalPointDiff, wavesCount);
		context.Render(PaletteEntry.skh, lineStyle, spriteMatrix);

		if (isDouble)
		{
			// The double style renders the same path a second time after SetTransform with a y
			// shift of glyphHeight, which is half of kfk().
			context.SetTransform(VectorFactory.pya(0, glyphHeight));
			context.Render(PaletteEntry.skh, lineStyle, spriteMatrix);
		}

		context.Restore();

		if (arrowGlyphs != null)
		{
			for (var i = 0; i < arrowGlyphs.Length; i++)
			{
				var arrowGlyph = arrowGlyphs[i];

				// Each segment continues from the previous run's last wave index. If that wave
				// ended with offset 0, drawing starts at the next wave without a clip; otherwise
				// it restarts that wave and clips away the 3 - offset already drawn. Example:
				// offset 2.25 restarts wave 10 at x 29.25 and clips from 0.75 on, that is from x
				// 30.
				offset = glyphEdge;

				// Skip the clipped part in the beginning of the wave
				if (rightGlyphEdgeOffset == 0)
				{
					offset += 1;
					glyphOffset = 0;
				}
				else
				{
					glyphOffset = 3 - rightGlyphEdgeOffset;
				}

				glyphLeftFix = offset * 3 - 3 / 4D;
				glyphRight += arrowGlyph.GetLength();

				glyphEdge = UnderlineRenderer.GetWaveEnd(glyphRight, out rightGlyphEdgeOffset);
				wavesCount = glyphEdge - offset + 1;

				context.Save();
				context.SetTransform(VectorFactory.pya(topLeft.X + glyphLeftFix, glyphTop));

				// Clip waves in the middle of the wave.
				if (glyphOffset > 0 || rightGlyphEdgeOffset > 0)
				{
					context.Draw(new RectType(glyphOffset, -halfBorderWidth, wavesCount * 3 - glyphOffset - rightGlyphEdgeOffset, glyphWidth));
				}

				// Only the brush changes per segment; the wave size stays as computed from the
				// main bounds, and the path is rebuilt for the new wave count.
				lineStyle = lineStyle.hyo(arrowGlyph.GetBrush());
				spriteMatrix = UnderlineRenderer.CreateWavePath(criticalPointDiff, wavesCount);
				context.Render(PaletteEntry.skh, lineStyle, spriteMatrix);

				if (isDouble)
				{
					context.SetTransform(VectorFactory.pya(0, glyphHeight));
					context.Render(PaletteEntry.skh, lineStyle, spriteMatrix);
				}

				context.Restore();
			}
		}
	}

	/// <summary>
	/// Calculates wave glyph offset, because a glyph is drawn starting from its left-bottom corner, but should have an offset.
	/// </summary>
	private static int GetWaveStart(double value, out double offset)
	{
		// Shifting by 0.75 puts wave boundaries at -0.75, 2.25, 5.25 and so on. The int cast
		// truncates toward zero, and offset is how far value lies past the boundary at the
		// returned index.
		value -= WaveOffset;

		var offsetGlyphCount = (int)(value / WaveGlyphWidth);
		offset = value - offsetGlyphCount * WaveGlyphWidth;
		return offsetGlyphCount;
	}

	/// <summary>
	/// Calculates wave glyph offset, because a glyph is drawn starting from its left-bottom corner, but the last part is counted as a whole wave.
	/// </summary>
	private static int GetWaveEnd(double value, out double offset)
	{
		value -= WaveOffset;

		var offsetGlyphCount = (int)(value / WaveGlyphWidth);
		// Here offset is the distance from value to the end of wave offsetGlyphCount; for example,
		// value 30 shifts to 30.75, giving count 10 and offset 33 - 30.75 = 2.25.
		offset = (offsetGlyphCount + 1) * WaveGlyphWidth - value;
		return offsetGlyphCount;
	}

	private static VectorPath CreateWavePath(DoubleSize waveSize, int count)
	{
		// Each wave is two cubic curves from baseY up to topY 0 at half the width and back down to
		// baseY, with control points at a quarter and three quarters of the width. A count of 0
		// leaves a path holding only the MoveTo.
		var wavePath = new VectorPath();
		var builder = wavePath.CreateBuilder();

		var w025 = waveSize.akxy() * .25;
		var w05 = waveSize.akxy() * .5;
		var w075 = waveSize.akxy() * .75;
		var w1 = waveSize.akxy();
		var topY = 0D;
		var baseY = waveSize.akya();

		builder.MoveTo(VectorFactory.pyi(0f, baseY), false, false);

		var startX = 0D;
		for (var i = 0; i < count; i++)
		{
			var firstControlX = startX + w025;
			var secondControlX = startX + w075;
			var endX = startX + w1;
			builder
				.CubicTo(VectorFactory.pyi(firstControlX, baseY), VectorFactory.pyi(firstControlX, topY), VectorFactory.pyi(startX + w05, topY), true, true)
				.CubicTo(VectorFactory.pyi(secondControlX, topY), VectorFactory.pyi(secondControlX, baseY), VectorFactory.pyi(endX, baseY), true, true);
			startX = endX;
		}

		builder.Build();

		return wavePath;
	}

	/// <summary>
	/// Brush and length of one follow-on run; runs are placed end to end in array order.
	/// </summary>
	internal readonly struct UnderlineSegment
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PaletteEntry brush;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double length;

		public UnderlineSegment(PaletteEntry arrow, double length)
		{
			brush = arrow;
			this.length = length;
		}

		public PaletteEntry GetBrush()
		{
			return this.brush;
		}

		public double GetLength()
		{
			return this.length;
		}
	}
}

#pragma warning restore 282
