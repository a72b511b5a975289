/*
 * Wraps another drawing context and forwards every drawing, clip, layer, hyperlink, bookmark and
 * image call to it unchanged. It also tracks just enough to undo its own effects on Close. It
 * counts the Push calls made through it and keeps the inner LineNumber and ActiveState from before
 * their first change here. Close pops those pushes and writes the saved values back.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Diagnostics;

internal sealed class RecordingDrawingContext : DrawingContext3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingContext3 inner;

	/// <summary>
	/// Empty until the first LineNumber set; it then holds the inner value from before that set,
	/// and later sets never replace it. Example: with inner at 5, setting 7 and then 9 leaves 5
	/// saved, and Close restores 5.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<int> savedLineNumber;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<ITextMeasurer> savedActiveState;

	/// <summary>
	/// Counts pushes made through this wrapper that are not yet popped. PushLayer and PopLayer are
	/// not counted, so Close does not unwind layers.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int pushCount;

	public override int PageNumber => inner.PageNumber;

	public override int LineNumber
	{
		get
		{
			return inner.LineNumber;
		}
		set
		{
			if (!savedLineNumber.HasValue())
			{
				savedLineNumber = new CachedValue<int>(inner.LineNumber);
			}
			inner.LineNumber = value;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ITextMeasurer ActiveState
	{
		get
		{
			return inner.ActiveState;
		}
		set
		{
			if (!savedActiveState.HasValue())
			{
				savedActiveState = new CachedValue<ITextMeasurer>(inner.ActiveState);
			}
			inner.ActiveState = value;
		}
	}

	internal RecordingDrawingContext(DrawingContext3 visitor)
	{
		inner = visitor;
	}

	/// <summary>
	/// Pops the outstanding pushes first, then restores line number and active state, each only if
	/// it was changed. Calling Close again pops nothing but writes the saved values back once more.
	/// </summary>
	public override void Close()
	{
		while (pushCount > 0)
		{
			inner.Pop();
			pushCount--;
		}
		if (savedLineNumber.HasValue())
		{
			inner.LineNumber = savedLineNumber.GetValue();
		}
		if (savedActiveState.HasValue())
		{
			inner.ActiveState = savedActiveState.GetValue();
		}
	}

	public override void Clear(Brush4 brush)
	{
		inner.Clear(brush);
	}

	public override void DrawLine(Stroke stroke, Vector2 start, Vector2 end)
	{
		inner.DrawLine(stroke, start, end);
	}

	public override void DrawRectangle(Brush4 fill, Stroke stroke, PreciseRect rect)
	{
		inner.DrawRectangle(fill, stroke, rect);
	}

	public override void DrawRoundedRectangle(Brush4 fill, Stroke stroke, PreciseRect rect, DoubleSize radius)
	{
		inner.DrawRoundedRectangle(fill, stroke, rect, radius);
	}

	public override void DrawEllipse(Brush4 fill, Stroke stroke, Vector2 center, DoubleSize radius)
	{
		inner.DrawEllipse(fill, stroke, center, radius);
	}

	public override void DrawPolyline(Stroke stroke, Vector2[] points)
	{
		inner.DrawPolyline(stroke, points);
	}

	public override void DrawPolygon(Brush4 fill, Stroke stroke, Vector2[] points, FillRule2 fillRule)
	{
		inner.DrawPolygon(fill, stroke, points, fillRule);
	}

	public override void DrawRoundedBox(Brush4 fill, Stroke stroke, PreciseRect rect, double radiusX, double radiusY)
	{
		inner.DrawRoundedBox(fill, stroke, rect, radiusX, radiusY);
	}

	public override void DrawPath(Brush4 fill, Stroke stroke, PathGeometry4 path)
	{
		inner.DrawPath(fill, stroke, path);
	}

	/// <summary>
	/// DrawPath is overridden to forward to inner, so this core routine is not used by the wrapper
	/// and throws NotSupportedException if called.
	/// </summary>
	private protected override void DrawPathCore(Brush4 fill, Stroke strokePaint, PathGeometry4 path)
	{
		throw new NotSupportedException();
	}

	public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 origin)
	{
		inner.DrawGlyphRun(glyphRun, origin);
	}

	public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke)
	{
		inner.DrawGlyphRun(glyphRun, transform, stroke);
	}

	public override void DrawImage(ImageSource3 image, PreciseRect rect)
	{
		inner.DrawImage(image, rect);
	}

	public override void DrawCurve(Brush4 fill, Stroke stroke, PreciseRect rect, double value1, double value2, double value3, double value4)
	{
		inner.DrawCurve(fill, stroke, rect, value1, value2, value3, value4);
	}

	public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null)
	{
		inner.PushLayer(blendMode, mask);
	}

	public override void PopLayer()
	{
		inner.PopLayer();
	}

	public override void Push()
	{
		inner.Push();
		pushCount++;
	}

	/// <summary>
	/// Refuses to pop below the pushes made through this wrapper, throwing
	/// InvalidOperationException, so inner state pushed by other callers is never removed here.
	/// </summary>
	public override void Pop()
	{
		if (pushCount <= 0)
		{
			throw new InvalidOperationException();
		}
		inner.Pop();
		pushCount--;
	}

	public override void PrependTransform(Matrix3x2 transform)
	{
		inner.PrependTransform(transform);
	}

	public override void IntersectClip(PreciseRect rect)
	{
		inner.IntersectClip(rect);
	}

	public override void IntersectClip(PathGeometry4 path)
	{
		inner.IntersectClip(path);
	}

	public override void IntersectClip(IEnumerable<(GlyphRun4, Matrix3x2)> glyphs)
	{
		inner.IntersectClip(glyphs);
	}

	public override void BeginHyperlink(string target, bool local, int page, string title)
	{
		inner.BeginHyperlink(target, local, page, title);
	}

	public override void EndHyperlink(PreciseRect area)
	{
		inner.EndHyperlink(area);
	}

	public override bool IsSignatureAnnotation(object annotation)
	{
		return inner.IsSignatureAnnotation(annotation);
	}

	/// <summary>
	/// Returns inner's own context rather than a wrapper, so pushes made on it are not counted
	/// here.
	/// </summary>
	public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect area)
	{
		return inner.CreateSignatureDrawingContext(area);
	}

	public override object SignatureDetached => inner.SignatureDetached;

	public override bool CreateBookmarksUsingHeadings => inner.CreateBookmarksUsingHeadings;

	public override bool CreateBookmarksUsingBookmarks => inner.CreateBookmarksUsingBookmarks;

	public override void AddBookmark(int level, string title)
	{
		inner.AddBookmark(level, title);
	}

	public override ImageSource3 GetImageSource(object image)
	{
		return inner.GetImageSource(image);
	}

	/// <summary>
	/// Delegates to inner's public CreateImageSource, so the context returned is inner's own and is
	/// not tracked by this wrapper.
	/// </summary>
	protected override DrawingContext3 CreateImageSourceCore(object image, DoubleSize size, out ImageSource3 source)
	{
		return inner.CreateImageSource(image, size, out source);
	}

	public override void WriteComment(string comment)
	{
		inner.WriteComment(comment);
	}
}
