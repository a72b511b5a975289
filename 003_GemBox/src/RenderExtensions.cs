/*
 * Extension helpers for drawing text runs and images. DrawSpans lays out placed glyph runs in a
 * buffer and draws them between BeginPath and EndPath. ApplyEffect and DrawBrushTransformed add
 * operations to a style context through WithOptions. DrawBrushTransformed takes a cheaper
 * integer-offset path when the matrix is a whole-pixel translation.
 */
using System;
using System.Numerics;

internal static class RenderExtensions
{
	public static void DrawSpans(this IPathSink sink, in GlyphRun3 glyphRun, TextStyle2 style)
	{
		var runLengths = glyphRun.GetRunLengths();
		// The buffer is sized from the Y part of the run lengths and is released in finally, even
		// if drawing throws.
		var buffer = new Buffer2<PlacedGlyphRun>(runLengths.GetY());
		try
		{
			var span = buffer.GetSpan();
			glyphRun.FillGlyphs(span, style);
			var input = GlyphLayout.CreateSegment(span, style.GetDpi());
			sink.BeginPath(in input);
			var memory = span;
			for(int i = 0; i < memory.Length; i++)
			{
				var placedRun = memory[i];
				placedRun.GetFont().Draw(sink, placedRun.GetMargin(), placedRun.GetPadding(), placedRun.GetOrientation(), style);
			}

			sink.EndPath();
		}
		finally
		{
			buffer.Release();
		}
	}

	public static IStyleContext ApplyEffect(this IStyleContext context, Chart2 chart, Vector2 offset, GlyphRun3 glyphRun, Brush brush, ShapeBase2 shape, EffectOptions effect, Canvas canvas)
	{
		var style = new RenderTextStyle(glyphRun.Owner.GetDocument().GetSettings());
		style.SetOffset(offset);
		return context.WithOptions(new PixelProcessorFactory(chart, style, in glyphRun, brush, shape, effect, canvas));
	}

	public static IStyleContext DrawBrushTransformed(this IStyleContext context, EncoderHost source, Matrix3x2 matrix, float alpha, Canvas canvas, Brush2 brush)
	{
		// Fully transparent or negative alpha returns the context unchanged, and nothing is added.
		if(alpha <= 0f)
		{
			return context;
		}

		// A pure whole-pixel translation is drawn as a shape at an integer offset, without the
		// resampling transform.
		if(TryGetIntegerOffset(matrix, out var offset))
		{
			return ShapeExtensions3.AddShape(context, source, offset, alpha, canvas);
		}

		ExecutionContext executionContext = ContextExtensions.GetContext(context);
		return context.WithOptions(new TransformedImageOperation(source, matrix, brush, executionContext.GetSampler(), executionContext.GetGraphicsOptions(), alpha, canvas));
	}

	private static bool TryGetIntegerOffset(Matrix3x2 matrix, out PixelOffset offset)
	{
		offset = default(PixelOffset);
		// Scale must be 1 and shear 0, each within 1e-6.
		if(!AreClose(matrix.M11, 1f) || !AreClose(matrix.M22, 1f) || !IsZero(matrix.M12) || !IsZero(matrix.M21))
		{
			return false;
		}

		int num = (int)MathF.Round(matrix.M31);
		int num2 = (int)MathF.Round(matrix.M32);
		// The translation must lie within 1e-6 of whole numbers. For example, (3.0000004, -2)
		// gives offset (3, -2), while 3.5 is rejected.
		if(!AreClose(matrix.M31, num) || !AreClose(matrix.M32, num2))
		{
			return false;
		}

		offset = new PixelOffset(num, num2);
		return true;
	}

	private static bool AreClose(float value1, float value2)
	{
		return MathF.Abs(value1 - value2) < 1E-06f;
	}

	private static bool IsZero(float value)
	{
		return MathF.Abs(value) < 1E-06f;
	}
}
