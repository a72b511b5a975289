/*
 * Draws a decoration line from one stroke, a kind and a bounding rectangle. Optional follow-on
 * segments each continue the line to the right with their own brush and length. Single and double
 * kinds paint rectangles when the dash's axkk() holds and caps are flat, and stroke lines
 * otherwise. Wavy kinds repeat a wave path on a fixed 3-unit grid, so waves stay in phase across
 * segments. An invisible fill draws nothing.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal readonly struct TextDecoration
{
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DecorationSegment[] segments;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Stroke stroke;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DecorationKind kind;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PreciseRect bounds;
	
	public TextDecoration(Stroke stroke, DecorationKind kind, PreciseRect bounds, DecorationSegment[] segments)
	{
		this.stroke = stroke;
		this.kind = kind;
		this.bounds = bounds;
		this.segments = segments;
	}
	/// <summary>
	/// Example: value 4 and thickness 2 give 2 for Double, 0.4 for either wavy kind and 8
	/// otherwise.
	/// </summary>
	internal static Double GetPatternUnit(DecorationKind kind, Double value, Double thickness)
	{
		if (kind == DecorationKind.Double)
		{
			return value / 4.0 * thickness;
		}
		if (kind == DecorationKind.Wavy || kind == DecorationKind.WavyDouble)
		{
			return 0.2 * thickness;
		}
		return value * thickness;
	}
	
	public Stroke GetFill()
	{
		return this.stroke;
	}
	
	public DecorationKind GetKind()
	{
		return this.kind;
	}
	
	public PreciseRect GetBounds()
	{
		return this.bounds;
	}
	internal void Draw(DrawingContext3 context, Vector2 offset)
	{
		if (this.GetFill().IsInvisible())
		{
			return;
		}
		switch (this.GetKind())
		{
		case DecorationKind.Single:
			DrawSingle(context, offset, this.GetFill(), this.GetBounds(), this.segments);
			break;
		case DecorationKind.Double:
			DrawDouble(context, offset, this.GetFill(), this.GetBounds(), this.segments);
			break;
		case DecorationKind.Wavy:
			DrawWavy(context, offset, isDouble: false, this.GetFill(), this.GetBounds(), this.segments);
			break;
		case DecorationKind.WavyDouble:
			DrawWavy(context, offset, isDouble: true, this.GetFill(), this.GetBounds(), this.segments);
			break;
		}
	}
	private static void DrawSingle(DrawingContext3 context, Vector2 offset, Stroke stroke, PreciseRect bounds, DecorationSegment[] segments)
	{
		bounds.Offset(offset.X, offset.Y);
		// Rectangle path: the bounds are painted, then one rectangle per segment with the same y
		// and height, starting at the previous right edge.
		if (stroke.GetDash().axkk() && stroke.GetCap() == StrokeCap.Flat)
		{
			context.DrawRectangle(stroke.GetPaint(), default(Stroke), bounds);
			if (segments != null)
			{
				for (Int32 i = 0; i < segments.Length; i++)
				{
					DecorationSegment segment = segments[i];
					bounds.SetX(bounds.GetX() + bounds.GetWidth());
					bounds.SetWidth(segment.GetLength());
					context.DrawRectangle(segment.GetBrush(), default(Stroke), bounds);
				}
			}
			return;
		}
		// Line path: the line runs along the vertical middle of the bounds.
		Double num = bounds.GetY() + bounds.GetHeight() / 2.0;
		Vector2 vector = GeometryHelpers.CreateVector(bounds.GetX(), num);
		Vector2 vector2 = GeometryHelpers.CreateVector(bounds.GetX() + bounds.GetWidth(), num);
		context.DrawLine(stroke, vector, vector2);
		if (segments == null)
		{
			return;
		}
		// The dash pattern is carried across segments only when axkk() is false, using axkj() as
		// the wrap value.
		Boolean flag = !stroke.GetDash().axkk();
		Double num2 = ((!flag) ? 0.0 : stroke.GetDash().axkj());
		for (Int32 i = 0; i < segments.Length; i++)
		{
			DecorationSegment segment = segments[i];
			stroke = stroke.WithPaint(segment.GetBrush());
			if (flag)
			{
				DashPattern dash = stroke.GetDash();
				// The new phase is the segment start in thickness units, shifted by axkh() and
				// wrapped by axkj(). Example: thickness 2, previous line from x 0 to 10, axkh() 0
				// and axkj() 4 give (5 - 0) % 4 = 1.
				stroke = stroke.WithDash(dash.axkm((vector2.X / stroke.GetThickness() - (vector.X / stroke.GetThickness() - dash.axkh())) % num2));
			}
			vector.X = vector2.X;
			vector2.X += (Single)segment.GetLength();
			context.DrawLine(stroke, vector, vector2);
		}
	}
	private static void DrawDouble(DrawingContext3 context, Vector2 offset, Stroke stroke, PreciseRect bounds, DecorationSegment[] segments)
	{
		bounds.Offset(offset.X, offset.Y);
		// Rectangle path: two bars of stroke thickness, one at the top of the bounds and one
		// ending at its bottom.
		if (stroke.GetDash().axkk() && stroke.GetCap() == StrokeCap.Flat)
		{
			Double x = bounds.GetX();
			Double y = bounds.GetY();
			Double y2 = bounds.GetY() + bounds.GetHeight() - stroke.GetThickness();
			Double width = bounds.GetWidth();
			Double height = stroke.GetThickness();
			context.DrawRectangle(stroke.GetPaint(), default(Stroke), new PreciseRect(x, y, width, height));
			context.DrawRectangle(stroke.GetPaint(), default(Stroke), new PreciseRect(x, y2, width, height));
			if (segments != null)
			{
				for (Int32 i = 0; i < segments.Length; i++)
				{
					DecorationSegment segment = segments[i];
					x += width;
					width = segment.GetLength();
					context.DrawRectangle(segment.GetBrush(), default(Stroke), new PreciseRect(x, y, width, height));
					context.DrawRectangle(segment.GetBrush(), default(Stroke), new PreciseRect(x, y2, width, height));
				}
			}
			return;
		}
		Double x2 = bounds.GetX();
		Double num = bounds.GetX() + bounds.GetWidth();
		// Line path: each line is inset by half the thickness so its stroke stays inside the
		// bounds. Example: height 6 and thickness 1 put the lines at y + 0.5 and y + 5.5.
		Double num2 = stroke.GetThickness() / 2.0;
		Double y3 = bounds.GetY() + num2;
		Double num3 = bounds.GetY() + bounds.GetHeight() - num2;
		context.DrawLine(stroke, GeometryHelpers.CreateVector(x2, y3), GeometryHelpers.CreateVector(num, y3));
		context.DrawLine(stroke, GeometryHelpers.CreateVector(x2, num3), GeometryHelpers.CreateVector(num, num3));
		if (segments == null)
		{
			return;
		}
		Boolean flag = !stroke.GetDash().axkk();
		Double num4 = ((!flag) ? 0.0 : stroke.GetDash().axkj());
		for (Int32 i = 0; i < segments.Length; i++)
		{
			DecorationSegment segment = segments[i];
			stroke = stroke.WithPaint(segment.GetBrush());
			if (flag)
			{
				DashPattern dash = stroke.GetDash();
				// Same phase carry as the single kind, applied to both lines.
				stroke = stroke.WithDash(dash.axkm((num / stroke.GetThickness() - (x2 / stroke.GetThickness() - dash.axkh())) % num4));
			}
			x2 = num;
			num += segment.GetLength();
			context.DrawLine(stroke, GeometryHelpers.CreateVector(x2, y3), GeometryHelpers.CreateVector(num, y3));
			context.DrawLine(stroke, GeometryHelpers.CreateVector(x2, num3), GeometryHelpers.CreateVector(num, num3));
		}
	}
	/// <summary>
	/// The offset is applied through a translation rather than by moving the bounds.
	/// </summary>
	private static void DrawWavy(DrawingContext3 context, Vector2 offset, Boolean isDouble, Stroke stroke, PreciseRect bounds, DecorationSegment[] segments)
	{
		Double num = bounds.GetX();
		Double num2 = stroke.GetThickness() / 2.0;
		Double height = bounds.GetHeight();
		// Only the double wavy kind uses half the height, both for each wave's height and as the
		// shift of the second wave. Wave height is that height minus the thickness, for example 4
		// - 1 = 3 when single.
		Double num3 = isDouble ? (height / 2.0) : Double.NaN;
		DoubleSize waveSize = new DoubleSize(3.0, (isDouble ? num3 : height) - stroke.GetThickness());
		Double aiStart;
		Int32 num4 = GetWavyLineStart(num, out aiStart);
		// The path starts at the start of its grid period, period index times 3 minus 0.75, so all
		// runs share one grid.
		Double num5 = (Double)num4 * 3.0 + -0.75;
		Double num6 = num + bounds.GetWidth();
		Double aiEnd;
		Int32 num7 = GetWavyLineEnd(num6, out aiEnd);
		Int32 num8 = num7 - num4 + 1;
		context.Push();
		context.PrependTransform(GeometryHelpers.CreateTranslation(offset.X + num5, offset.Y + bounds.GetY() + num2));
		// Example: x 5 and width 4 give start period 1 with aiStart 2.75 and end period 3 with
		// aiEnd 2.25. Three periods are drawn from absolute 2.25 and clipped from 2.75 with width
		// 9 - 2.75 - 2.25 = 4, which is absolute x 5 to 9.
		if (aiStart > 0.0 || aiEnd > 0.0)
		{
			context.IntersectClip(new PreciseRect(aiStart, -num2, (Double)num8 * 3.0 - aiStart - aiEnd, height));
		}
		PathGeometry4 pathGeom = CreateWavyPath(waveSize, num8);
		context.DrawPath(Brush4.jei, stroke, pathGeom);
		if (isDouble)
		{
			context.PrependTransform(GeometryHelpers.CreateTranslation(0.0, num3));
			context.DrawPath(Brush4.jei, stroke, pathGeom);
		}
		context.Pop();
		if (segments == null)
		{
			return;
		}
		for (Int32 i = 0; i < segments.Length; i++)
		{
			DecorationSegment segment = segments[i];
			// When aiEnd is 0 the segment starts at the next period unclipped. Otherwise it starts
			// in the last period of the previous run, clipped at 3 - aiEnd, which is where that
			// run's clip ended.
			num4 = num7;
			if (aiEnd == 0.0)
			{
				num4++;
				aiStart = 0.0;
			}
			else
			{
				aiStart = 3.0 - aiEnd;
			}
			num5 = (Double)num4 * 3.0 + -0.75;
			num6 += segment.GetLength();
			num7 = GetWavyLineEnd(num6, out aiEnd);
			num8 = num7 - num4 + 1;
			context.Push();
			context.PrependTransform(GeometryHelpers.CreateTranslation(offset.X + num5, offset.Y + bounds.GetY() + num2));
			if (aiStart > 0.0 || aiEnd > 0.0)
			{
				context.IntersectClip(new PreciseRect(aiStart, -num2, (Double)num8 * 3.0 - aiStart - aiEnd, height));
			}
			stroke = stroke.WithPaint(segment.GetBrush());
			pathGeom = CreateWavyPath(waveSize, num8);
			context.DrawPath(Brush4.jei, stroke, pathGeom);
			if (isDouble)
			{
				context.PrependTransform(GeometryHelpers.CreateTranslation(0.0, num3));
				context.DrawPath(Brush4.jei, stroke, pathGeom);
			}
			context.Pop();
		}
	}
	/// <summary>
	/// Returns the 3-unit period holding value on the grid shifted by -0.75, with aiStart as the
	/// distance into it. Example: 5 becomes 5.75, giving period 1 and aiStart 2.75. The int cast
	/// truncates toward zero.
	/// </summary>
	private static Int32 GetWavyLineStart(Double value, out Double aiStart)
	{
		value -= -0.75;
		Int32 num = (Int32)(value / 3.0);
		aiStart = value - (Double)num * 3.0;
		return num;
	}
	/// <summary>
	/// Returns the same period index, with aiEnd as the distance from value to the end of that
	/// period. Example: 9 becomes 9.75, giving period 3 and aiEnd 2.25. A value on a period
	/// boundary gives an aiEnd of a full 3.
	/// </summary>
	private static Int32 GetWavyLineEnd(Double value, out Double aiEnd)
	{
		value -= -0.75;
		Int32 num = (Int32)(value / 3.0);
		aiEnd = (Double)(num + 1) * 3.0 - value;
		return num;
	}
	/// <summary>
	/// Starts at (0, height) without stroking, then adds two three-point calls per period. With
	/// width 3 these are (0.75, h), (0.75, 0), (1.5, 0) and (2.25, 0), (2.25, h), (3, h), so the
	/// path reaches y 0 at mid-period and returns to the height at the period's end.
	/// </summary>
	private static PathGeometry4 CreateWavyPath(DoubleSize size, Int32 count)
	{
		PathGeometry4 path = new PathGeometry4();
		PathGeometry4.PathBuilder2 builder = path.afsg();
		Double height = size.GetHeight();
		builder.__nb6828f4e9d8819b461cbab4f(GeometryHelpers.CreateVector(0.0, height), isStroked: false, isSmoothJoin: false);
		Double num = 0.0;
		Double num2 = size.GetWidth();
		Double num3 = size.GetWidth() * 0.25;
		Double num4 = size.GetWidth() * 0.5;
		Double num5 = size.GetWidth() * 0.75;
		for (Int32 num6 = 0; num6 < count; num6++)
		{
			Double num7 = num + num3;
			Double num8 = num + num5;
			Double num9 = num + num2;
			builder.__n030b24ccc171a68ad6a6c9e0(GeometryHelpers.CreateVector(num7, height), GeometryHelpers.CreateVector(num7, 0.0), GeometryHelpers.CreateVector(num + num4, 0.0), isStroked: true, isSmoothJoin: true).__n030b24ccc171a68ad6a6c9e0(GeometryHelpers.CreateVector(num8, 0.0), GeometryHelpers.CreateVector(num8, height), GeometryHelpers.CreateVector(num9, height), isStroked: true, isSmoothJoin: true);
			num = num9;
		}
		builder.__nf28eb370c7df9fabe4d34c9d();
		return path;
	}
	
	/// <summary>
	/// One follow-on part of a decoration: its brush, and the length it extends to the right of the
	/// previous part.
	/// </summary>
	internal readonly struct DecorationSegment
	{
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly Brush4 brush;
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly Double length;
		
		public DecorationSegment(Brush4 brush, Double length)
		{
			this.brush = brush;
			this.length = length;
		}
		public Brush4 GetBrush()
		{
			return this.brush;
		}
		public Double GetLength()
		{
			return this.length;
		}
	}
}
