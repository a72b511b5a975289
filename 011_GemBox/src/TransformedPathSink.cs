/*
 * Wraps another TextTarget and maps every point into canvas coordinates before forwarding it. The
 * mapping applies scale, then offset, then the Matrix3x2 transform, then a y-flip, then
 * translation. The pendingPath flag is set by Close and by the point-adding calls, and cleared by
 * the painting, hit-test, append and end calls. LineTo consults the flag, calling EndPath first
 * when a path is pending and then Close, before forwarding the line.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <remarks>
/// Arguments are relative to the original canvas.
/// </remarks>
internal struct TransformedPathSink : TextTarget
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextTarget canvas;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Vector2 flip = new Vector2(1, -1);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2 translation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2 scale;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2 offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Matrix3x2 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool pendingPath;

	public TransformedPathSink(TextTarget canvas, Vector2 translation, Vector2 scale, Vector2 offset, Matrix3x2 transform)
	{
		this.canvas = canvas;

		this.translation = translation;
		this.scale = scale;
		this.offset = offset;
		this.transform = transform;

		SetPendingPath(false);
	}

	public readonly bool IsPendingPath() { return pendingPath; }
	public void SetPendingPath(bool value) { pendingPath = value; }

	public void Close()
	{
		SetPendingPath(true);
		canvas.Close();
	}

	public bool HitTest(in RectF info, in BoundsInfo bounds)
	{
		SetPendingPath(false);
		return canvas.HitTestCore(in info, in bounds);
	}
	/// <summary>
	/// The explicit interface members forward to the public ones, so calls made through TextTarget
	/// also clear pendingPath.
	/// </summary>
	bool TextTarget.HitTestCore(in RectF info, in BoundsInfo bounds) { return HitTest(in info, in bounds); }

	public void Append(in RectF info)
	{
		SetPendingPath(false);
		canvas.AppendCore(in info);
	}
	void TextTarget.AppendCore(in RectF info) { Append(in info); }

	public void EndPath()
	{
		SetPendingPath(false);
		canvas.EndPath();
	}

	public void StrokePath()
	{
		SetPendingPath(false);
		canvas.StrokePath();
	}

	public void FillPath()
	{
		SetPendingPath(false);
		canvas.FillPath();
	}

	public void MoveTo(Vector2 point)
	{
		SetPendingPath(true);
		canvas.MoveTo(ToCanvas(point));
	}

	public void LineTo(Vector2 point)
	{
		// Order matters: a pending path is ended, Close sets the flag and closes the canvas, the
		// line is forwarded, and the flag is set again.
		if (IsPendingPath()) EndPath();
		Close();
		canvas.LineTo(ToCanvas(point));
		SetPendingPath(true);
	}

	public void CurveTo(Vector2 controlPoint1, Vector2 controlPoint2, Vector2 point)
	{
		SetPendingPath(true);
		canvas.CurveTo(ToCanvas(controlPoint1),
			ToCanvas(controlPoint2), ToCanvas(point));
	}

	public void QuadraticTo(Vector2 point, Vector2 element)
	{
		SetPendingPath(true);
		canvas.QuadraticTo(ToCanvas(point),
			ToCanvas(element));
	}

	public TextDecoration GetCurrentState()
	{
		return canvas.GetCurrentState();
	}

	/// <summary>
	/// Both translation and scale are passed through ToCanvas as points, so each receives the full
	/// mapping, including offset and translation.
	/// </summary>
	public void DrawImage(TextDecoration geometry, Vector2 translation, Vector2 scale, float opacity)
	{
		canvas.DrawImage(geometry, ToCanvas(translation),
			ToCanvas(scale), opacity);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private Vector2 ToCanvas(Vector2 point)
	{
		// For example, with point (2,3), scale (2,2), offset (1,1), an identity transform and
		// translation (10,0): (4,6), then (5,7), then flipped to (5,-7), then (15,-7).
		point *= scale;
		point += offset;
		point = Vector2.Transform(point, transform) * flip;
		point += translation;

		return point;
	}
}
