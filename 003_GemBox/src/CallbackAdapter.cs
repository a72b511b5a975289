/*
 * Adapts path-visitor calls onto a PathGeometrySink. Point, line and three-point curve calls each
 * go to their own sink method with the flags true and false. Finish makes a closing call on the
 * sink. Entry and exit hooks do nothing, and every segment is accepted.
 */
using System.Numerics;

internal sealed class CallbackAdapter : IPathSink
{
	private readonly PathGeometry.PathGeometrySink sink;

	public CallbackAdapter(PathGeometry.PathGeometrySink sink)
	{
		this.sink = sink;
	}

	public void VisitStart(in PathSegment2 segment)
	{
	}

	public void VisitEnd()
	{
	}

	/// <summary>
	/// Returns true for every segment, so no segment is filtered out.
	/// </summary>
	public bool CanVisit(in PathSegment2 segment, in PathOptions options)
	{
		return true;
	}

	public void OnEnter()
	{
	}

	public void OnLeave()
	{
	}

	public void Finish()
	{
		sink.__nd45039ac6ac6e42d4ab3f0c2();
	}

	public void StrokePoint(Vector2 point)
	{
		sink.__nc377981d8f7d8cf31df408b6(point, true, false);
	}

	public void FillPoint(Vector2 point)
	{
		sink.__n8dea91b788e5e477db8037e0(point, true, false);
	}

	public void StrokeLine(Vector2 point, Vector2 bezierPoint0)
	{
		sink.__n638d52161bbfc4dd89433b23(point, bezierPoint0, true, false);
	}

	/// <summary>
	/// Both control points and the endpoint go to the sink in one call.
	/// </summary>
	public void StrokeTriangle(Vector2 bezierPoint1, Vector2 bezierPoint2, Vector2 endpoint)
	{
		sink.__n6ceaf8b510c9ee307b0fa68c(bezierPoint1, bezierPoint2, endpoint, true, false);
	}

	/// <summary>
	/// Reports Geometry.None.
	/// </summary>
	public Geometry GetFillMode()
	{
		return Geometry.None;
	}

	/// <summary>
	/// Arcs are dropped: nothing reaches the sink.
	/// </summary>
	public void DrawArc(Geometry s, Vector2 p1, Vector2 p2, float sagitta)
	{
	}

	/// <summary>
	/// The explicit interface members forward to the public methods, so both entry points behave
	/// alike.
	/// </summary>
	bool IPathSink.__n5078bf013e2b8a50ba9a7fca(in PathSegment2 segment, in PathOptions options)
	{
		return CanVisit(in segment, in options);
	}

	void IPathSink.__n8e7c8a42d64587b31d4832f8(in PathSegment2 segment)
	{
		VisitStart(in segment);
	}
}
