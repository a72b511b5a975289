/*
 * Extension methods that put text runs and transformed sources onto drawing targets. DrawGlyphs
 * fills a pooled buffer of positioned boxes from the run, adds their bounds as a segment, draws
 * each box through its font and flushes. AddPositionedCommand and AddTransformedCommand wrap their
 * inputs in command objects added to a Canvas2.
 */
using System;
using GemBox.Document;


internal static class PathPainter2
{
	public static void DrawGlyphs(this DrawingContext2 context, in TextRun4 run, ItemNodeBase node)
	{
		int chunkCount = run.GetSpan().GetSecond();
		PooledBuffer<PositionedBox> enumerator = new PooledBuffer<PositionedBox>(chunkCount);
		try
		{
			Span<PositionedBox> chunks = enumerator.AsSpan();
			run.FillGlyphs(chunks, node);
			RectF data = GlyphRunFactory.babx(chunks, node.GetFontSize());
			context.AddSegment(in data);
			Span<PositionedBox> span = chunks;
			for (int i = 0; i < span.Length; i++)
			{
				PositionedBox current = span[i];
				FontFace alignment = current.GetFont();
				alignment.artk(context, current.GetExtent(), current.GetPadding(), current.GetBoxKind(), node);
			}
			context.Flush();
		}
		finally
		{
			// The pooled buffer is released even if filling or drawing throws.
			enumerator.Release();
		}
	}

	public static Canvas2 AddPositionedCommand(this Canvas2 canvas, ViewTransform transform, System.Numerics.Vector2 offset, TextRun4 run, Fill fill, TransformedShape shape, Surface surface, Brush3 brush)
	{
		Canvas2 simpleShapesInfo = canvas;
		ViewTransform textObject = transform;
		ItemNodeList clipRegion = new ItemNodeList(run.Font.cawy().adev());
		clipRegion.SetOffset(offset);
		return simpleShapesInfo.__n06625523b0600d6e1f3bf54b(new PathRenderingHost(textObject, clipRegion, in run, fill, shape, surface, brush));
	}

	public static Canvas2 AddTransformedCommand(this Canvas2 canvas, Canvas3 source, System.Numerics.Matrix3x2 matrix, float opacity, Brush3 brush, IBrush mask)
	{
		// Zero or negative opacity adds nothing and returns the canvas as it is.
		if (opacity <= 0f)
		{
			return canvas;
		}
		// A pure whole-pixel translation goes through ImageRenderer.bjkb, which receives no matrix
		// or mask.
		if (TryGetIntegerOffset(matrix, out var offset))
		{
			return ImageRenderer.bjkb(canvas, source, offset, opacity, brush);
		}
		Anchor rectangle = ShapeHelper.bqgl(canvas);
		return canvas.__n06625523b0600d6e1f3bf54b(new TransformedCommand(source, matrix, mask, rectangle.bjub(), rectangle.bjud(), opacity, brush));
	}

	private static bool TryGetIntegerOffset(System.Numerics.Matrix3x2 matrix, out LineStyle offset)
	{
		offset = default(LineStyle);
		// Scale must be 1 and shear 0, each within 1e-6, and the translation must be within 1e-6
		// of whole numbers. M31 = 3 and M32 = -7 give offset (3, -7), while M31 = 3.5 fails.
		if (!NearlyEqual(matrix.M11, 1f) || !NearlyEqual(matrix.M22, 1f) || !IsNearlyZero(matrix.M12) || !IsNearlyZero(matrix.M21))
		{
			return false;
		}
		int x = (int)MathF.Round(matrix.M31);
		int y = (int)MathF.Round(matrix.M32);
		if (!NearlyEqual(matrix.M31, x) || !NearlyEqual(matrix.M32, y))
		{
			return false;
		}
		offset = new LineStyle(x, y);
		return true;
	}

	private static bool NearlyEqual(float value, float expected)
	{
		return MathF.Abs(value - expected) < 1E-06f;
	}

	private static bool IsNearlyZero(float value)
	{
		return MathF.Abs(value) < 1E-06f;
	}
}
